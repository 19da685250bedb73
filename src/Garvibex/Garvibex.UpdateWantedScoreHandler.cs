/*
 * Handles the reply to a wanted-score upload and only logs. Success changes no local state, and
 * failure logs an error line naming the command id and code.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class UpdateWantedScoreHandler : INetworkHandlerBase
    {
        public UpdateWantedScoreHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            UpdateWantedScoreCmd cmd = new UpdateWantedScoreCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                GameDebug.Log("update wantedscore ok");
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// Static, so GetProtocolMessage gives every caller the same instance.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new UpdateWantedScoreCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
