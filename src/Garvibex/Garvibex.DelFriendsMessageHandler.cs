/*
 * Handles the reply to the DelFriendsMessageCmd that FetchUserInfoHandler sends after saving new
 * notices. Both outcomes are only logged, so a failed delete leaves local notices as they are.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class DelFriendsMessageHandler : INetworkHandlerBase
    {
        public DelFriendsMessageHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            DelFriendsMessageCmd cmd = new DelFriendsMessageCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                GameDebug.Log("del message~");
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// One static instance per type, returned unchanged by GetProtocolMessage.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new DelFriendsMessageCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
