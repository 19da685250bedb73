/*
 * Handles the reply to a name change. On success it logs and clears
 * UserInfoData.InChangeSocialName. On any other code it logs the error and leaves the flag as it
 * was.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class ChangeNameHandler : INetworkHandlerBase
    {
        public ChangeNameHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            ChangeNameCmd cmd = new ChangeNameCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                GameDebug.Log("change name success!");
                Singleton<UserDataManager>.Instance.UserInfoData.InChangeSocialName = false;
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// Every ChangeNameHandler shares this one static instance; Execute builds its own command
        /// instead.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new ChangeNameCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
