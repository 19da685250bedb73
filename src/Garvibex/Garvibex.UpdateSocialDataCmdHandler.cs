/*
 * Handles the reply to a social-data update. Success and failure are only logged, and nothing in
 * user data changes either way.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class UpdateSocialDataCmdHandler : INetworkHandlerBase
    {
        public UpdateSocialDataCmdHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            UpdateSocialDataCmd cmd = new UpdateSocialDataCmd();
            ArchiveI ar = new ArchiveI(param);
            ar.DoSomething(cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                GameDebug.Log("update socialdata success");
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// One static instance per type, shared by all handler instances and handed out by
        /// GetProtocolMessage.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new UpdateSocialDataCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
