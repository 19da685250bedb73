/*
 * Handles the reply to sending a friend message. Success and failure are only logged, and no local
 * data or event changes either way.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class SendFriendsMessageHandler : INetworkHandlerBase
    {
        public SendFriendsMessageHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            SendFriendsMessageCmd cmd = new SendFriendsMessageCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                GameDebug.Log("send message ok");
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// A static instance shared across handler instances and returned by GetProtocolMessage;
        /// Execute decodes into a fresh command instead.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new SendFriendsMessageCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
