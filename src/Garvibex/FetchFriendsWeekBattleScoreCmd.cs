/*
 * Sends a Friends list and reads back FriendScore entries in Scores, both for one week-battle rank
 * ID.
 */
using System.Collections.Generic;

using PelviRio;

namespace Garvibex
{
    public class FetchFriendsWeekBattleScoreCmd : ProtocolMessage
    {
        public string WeekBattleRankId;
        public List<string> Friends = new List<string>();
        public List<FriendScore> Scores = new List<FriendScore>();

        public FetchFriendsWeekBattleScoreCmd()
        {
            Id = "fetchfriendsweekbattlescore";

            JSONKEY_REQUEST = "fetchfriendsweekbattlescore_request";
            JSONKEY_RESPOND = "fetchfriendsweekbattlescore_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            // WBID is handled before the direction check, so it is written when sending and read
            // when receiving. WeekBattleRankId therefore ends up holding the reply's value.
            ar.DoSomething("WBID", ref WeekBattleRankId);

            if (ar.IsSending())
            {
                ar.DoSomething("Friends", Friends);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething<FriendScore>("Scores", Scores);
            }
        }
    }
}
