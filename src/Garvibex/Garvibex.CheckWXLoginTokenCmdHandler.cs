/*
 * Reads the reply to a WX login-token check and fires FireCheckWXLoginTokenEvent with a
 * CheckWXLoginTokenArg on every path. The arg carries the whole decoded command, so listeners can
 * read its UDID, nickname and image URL.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class CheckWXLoginTokenCmdHandler : INetworkHandlerBase
    {
        public CheckWXLoginTokenCmdHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            CheckWXLoginTokenCmd cmd = new CheckWXLoginTokenCmd();
            ArchiveI ar = new ArchiveI(param);
            ar.DoSomething(cmd);

            CheckWXLoginTokenArg arg = new CheckWXLoginTokenArg();
            // The command is attached before the branch, so listeners get it even when checkok
            // ends up false.
            arg.cmd = cmd;
            GameDebug.Log("checkwxlogin result:" + cmd.CheckCode + ",UDID:" + cmd.SocialUDID + ",Name:" + cmd.NickName + ",Url:" + cmd.HeadImgUrl);
            if (cmd.code == CmdCode.RespondSuccess) {
                // checkok is true only for a success code with a non-empty SocialUDID and a
                // CheckCode equal to "1".
                if(!string.IsNullOrEmpty(cmd.SocialUDID) && cmd.CheckCode == "1")
                {
                    arg.checkok = true;
                }else{
                    arg.checkok = false;
                }
            } 
            else {
                arg.checkok = false;
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }

            Singleton<EventSystem>.Instance.FireCheckWXLoginTokenEvent(this,arg);
        }

        private static IProtocolMessageBase ProtocolMessage = new CheckWXLoginTokenCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
