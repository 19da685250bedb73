/*
 * Defines UserScore, a ranking row of UDID, Name, IconIndex and Score that serializes all four
 * fields the same way in both directions. Also defines FetchRankCmd, which sends a LevelId and
 * reads back that LevelId with a list of UserScore rows. FetchWantedRankCmd and
 * FetchWeekBattleRankCmd read the same UserScore rows.
 */
using System.Collections.Generic;

using PelviRio;

namespace Garvibex
{
    public class UserScore : ISerializable
    {
        public string UDID;
        public string Name;
        public int IconIndex;
        /// <summary>
        /// Score is a string here, as in FriendScore, so any numeric comparison needs parsing
        /// first.
        /// </summary>
        public string Score;

        public UserScore()
        {
        }

        public void Serialize(IArchive ar)
        {
            ar.DoSomething("UDID", ref UDID);
            ar.DoSomething("Name", ref Name);
            ar.DoSomething("IconIndex", ref IconIndex);
            ar.DoSomething("Score", ref Score);
        }
    }

    public class FetchRankCmd : ProtocolMessage
    {
        public string RegionKey;
        public string LevelId;
        public List<UserScore> Scores = new List<UserScore>();

        public FetchRankCmd()
        {
            Id = "fetchrank";

            JSONKEY_REQUEST = "fetchrank_request";
            JSONKEY_RESPOND = "fetchrank_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("LevelId", ref LevelId);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("LevelId", ref LevelId);
                ar.DoSomething<UserScore>("Scores", Scores);
            }
        }
    }
}
