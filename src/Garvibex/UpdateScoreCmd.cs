/*
 * Sends one level result: UDID, LevelId, Score as a string, Progress and TotalStar. Nothing is
 * read back. UpdateLostScoreCmd sends the same fields with LevelId and Score as lists.
 */
using PelviRio;

namespace Garvibex
{
    public class UpdateScoreCmd : ProtocolMessage
    {
        public string UDID;
        public string LevelId;
        public string Score;
        public int Progress;
        public int TotalStar;

        public UpdateScoreCmd()
        {
            Id = "updatescore";

            JSONKEY_REQUEST = "updatescore_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("LevelId", ref LevelId);
                ar.DoSomething("Score", ref Score);
                ar.DoSomething("Progress", ref Progress);
                ar.DoSomething("TotalStar", ref TotalStar);
            }
        }
    }
}
