/*
 * Sends an integer Index and reads back the UserScore rows in Scores along with Index itself.
 * Unlike FetchRankCmd, it is keyed by Index rather than LevelId. Scores starts as an empty list,
 * so the typed read always has a list to fill.
 */
using System.Collections.Generic;

using PelviRio;

namespace Garvibex
{
    public class FetchWantedRankCmd : ProtocolMessage
    {
        public int Index;
        public List<UserScore> Scores = new List<UserScore>();

        public FetchWantedRankCmd()
        {
            Id = "fetchwantedrank";

            JSONKEY_REQUEST = "fetchwantedrank_request";
            JSONKEY_RESPOND = "fetchwantedrank_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("Index", ref Index);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething<UserScore>("Scores", Scores);
                ar.DoSomething("Index", ref Index);
            }
        }
    }
}
