/*
 * Handles the reply to a portrait change. Success and failure are only logged, and no user data or
 * event is touched either way.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class ChangePortraitHandler : INetworkHandlerBase
    {
        public ChangePortraitHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            ChangePortraitCmd cmd = new ChangePortraitCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                GameDebug.Log("change portrait success!");
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// GetProtocolMessage always returns this same static instance, not the command decoded in
        /// Execute.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new ChangePortraitCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
