/*
 * Sends UDID, a string Score and an integer Index, the same Index that FetchWantedRankCmd and
 * FetchFriendsWantedScoreCmd send. Nothing is read back beyond the base fields.
 */
using PelviRio;

namespace Garvibex
{
    public class UpdateWantedScoreCmd : ProtocolMessage
    {
        public string UDID;
        public string Score;
        public int Index;

        public UpdateWantedScoreCmd()
        {
            Id = "updatewantedscore";

            JSONKEY_REQUEST = "updatewantedscore_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("Score", ref Score);
                ar.DoSomething("Index", ref Index);
            }
        }
    }
}
