/*
 * Fetches UserScore rows for one week-battle rank ID. The ID is the only request field, and the
 * reply adds Scores.
 */
using System.Collections.Generic;

using PelviRio;

namespace Garvibex
{
    public class FetchWeekBattleRankCmd : ProtocolMessage
    {
        public string WeekBattleRankId;
        public List<UserScore> Scores = new List<UserScore>();

        public FetchWeekBattleRankCmd()
        {
            Id = "fetchweekbattlerank";

            JSONKEY_REQUEST = "fetchweekbattlerank_request";
            JSONKEY_RESPOND = "fetchweekbattlerank_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // WBID is handled outside the direction check, so it is written on send and read on
            // receive.
            ar.DoSomething("WBID", ref WeekBattleRankId);

            if (ar.IsReceiving())
            {
                ar.DoSomething<UserScore>("Scores", Scores);
            }
        }
    }
}
