/*
 * Sends a LevelId with a Friends list of IDs. The reply fills LevelId again and fills Scores with
 * FriendScore entries.
 */
using System.Collections.Generic;

using PelviRio;

namespace Garvibex
{
    public class FetchFriendsScoreCmd : ProtocolMessage
    {
        public string LevelId;
        public List<string> Friends = new List<string>();
        public List<FriendScore> Scores = new List<FriendScore>();

        public FetchFriendsScoreCmd()
        {
            Id = "fetchfriendsscore";

            JSONKEY_REQUEST = "fetchfriendsscore_request";
            JSONKEY_RESPOND = "fetchfriendsscore_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("LevelId", ref LevelId);
                ar.DoSomething("Friends", Friends);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("LevelId", ref LevelId);
                // Uses the typed overload because the elements are FriendScore objects
                // implementing ISerializable rather than plain strings. FriendScore.CompareTo
                // orders them from highest score to lowest when the list is sorted.
                ar.DoSomething<FriendScore>("Scores", Scores);
            }
        }
    }
}
