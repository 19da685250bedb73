/*
 * Sends UDID and a string Score for one week-battle rank ID.
 */
using PelviRio;

namespace Garvibex
{
    public class UpdateWeekBattleScoreCmd : ProtocolMessage
    {
        public string UDID;
        public string Score;
        public string WeekBattleRankId;

        public UpdateWeekBattleScoreCmd()
        {
            Id = "updateweekbattlescore";

            JSONKEY_REQUEST = "updateweekbattlescore_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // WBID is handled before the direction check, so on a reply WeekBattleRankId is
            // overwritten with the value read, even though no other reply field is read.
            ar.DoSomething("WBID", ref WeekBattleRankId);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("Score", ref Score);
            }
        }
    }
}
