/*
 * Handles the reply to a friend removal and changes no local friend data. It only logs: success
 * through UnityEngine.Debug.Log and failure through GameDebug.LogError.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class DelFriendHandler : INetworkHandlerBase
    {
        public DelFriendHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            DelFriendCmd cmd = new DelFriendCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                UnityEngine.Debug.Log("del friend success!");
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// Static, so one instance serves every DelFriendHandler, and GetProtocolMessage hands back
        /// that same object on each call.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new DelFriendCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
