/*
 * Reads the reply to a login-token check, builds a CheckLoginTokenArg tagged SocialType.MTSDK, and
 * fires FireCheckLoginTokenEvent whatever the outcome.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class CheckLoginTokenCmdHandler : INetworkHandlerBase
    {
        public CheckLoginTokenCmdHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            CheckLoginTokenCmd cmd = new CheckLoginTokenCmd();
            ArchiveI ar = new ArchiveI(param);
            ar.DoSomething(cmd);

            CheckLoginTokenArg arg = new CheckLoginTokenArg();
            GameDebug.Log("checklogin result:" + cmd.CheckCode);
            arg.type = SocialType.MTSDK;
            if (cmd.code == CmdCode.RespondSuccess) {
                // checkok needs a success code, a non-empty SocialUDID and a CheckCode of exactly
                // "1". For example, success with CheckCode "0" gives false but still passes the
                // SocialUDID through.
                if(!string.IsNullOrEmpty(cmd.SocialUDID) && cmd.CheckCode == "1")
                {
                    arg.checkok = true;
                }else{
                    arg.checkok = false;
                }
                arg.SocialUDID = cmd.SocialUDID;
            } 
            else {
                // On a failure code SocialUDID is set to an empty string and the error is logged.
                arg.checkok = false;
                arg.SocialUDID = string.Empty;
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }

            Singleton<EventSystem>.Instance.FireCheckLoginTokenEvent(this,arg);
        }

        private static IProtocolMessageBase ProtocolMessage = new CheckLoginTokenCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
