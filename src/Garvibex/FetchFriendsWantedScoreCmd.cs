/*
 * Has the same shape as FetchFriendsScoreCmd but is keyed by an integer Index instead of a
 * LevelId. Friends and Index are written. The reply fills Scores with FriendScore entries and
 * fills Index again. Scores and Friends start as empty lists, so neither is null when Serialize
 * runs.
 */
using System.Collections.Generic;

using PelviRio;

namespace Garvibex
{
    public class FetchFriendsWantedScoreCmd : ProtocolMessage
    {
        public int Index;
        public List<string> Friends = new List<string>();
        public List<FriendScore> Scores = new List<FriendScore>();

        public FetchFriendsWantedScoreCmd()
        {
            Id = "fetchfriendswantedscore";

            JSONKEY_REQUEST = "fetchfriendswantedscore_request";
            JSONKEY_RESPOND = "fetchfriendswantedscore_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("Friends", Friends);
                ar.DoSomething("Index", ref Index);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething<FriendScore>("Scores", Scores);
                ar.DoSomething("Index", ref Index);
            }
        }
    }
}
