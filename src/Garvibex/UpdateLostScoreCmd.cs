/*
 * Sends several level scores in one request as two string lists, LevelId and Score, together with
 * UDID, Progress and TotalStar. The lists are written separately, so any pairing of a score with
 * its level is by position. Both lists start empty rather than null.
 */
using System.Collections.Generic;

using PelviRio;

namespace Garvibex
{
    public class UpdateLostScoreCmd : ProtocolMessage
    {
        public string UDID;
        public List<string> LevelId = new List<string>();
        public List<string> Score = new List<string>();
        public int Progress;
        public int TotalStar;

        public UpdateLostScoreCmd()
        {
            Id = "updatelostscore";

            JSONKEY_REQUEST = "updatelostscore_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("LevelId", LevelId);
                ar.DoSomething("Score", Score);
                ar.DoSomething("Progress", ref Progress);
                ar.DoSomething("TotalStar", ref TotalStar);
            }
        }
    }
}
