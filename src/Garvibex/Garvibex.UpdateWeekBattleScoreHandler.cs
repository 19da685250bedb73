/*
 * Handles the reply to a week-battle score upload and only logs, changing no local state on either
 * path.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class UpdateWeekBattleScoreHandler : INetworkHandlerBase
    {
        public UpdateWeekBattleScoreHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            UpdateWeekBattleScoreCmd cmd = new UpdateWeekBattleScoreCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                // The success text is "update wantedscore ok", the same text
                // UpdateWantedScoreHandler logs, so these log lines alone do not tell the two
                // replies apart.
                GameDebug.Log("update wantedscore ok");
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new UpdateWeekBattleScoreCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
