/*
 * Sends UDID with a FriendsSocialID list of strings and reads back FriendsData as FriendInfo
 * objects through the typed overload. Both lists start out empty rather than null, so reads and
 * writes can use them without a null check.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class FetchSocialFriendsDataCmd : ProtocolMessage
    {
        public string UDID;
        public List<string> FriendsSocialID = new List<string>();
        public List<FriendInfo> FriendsData = new List<FriendInfo>();

        public FetchSocialFriendsDataCmd()
        {
            Id = "fetchsocialfrienddata";

            JSONKEY_REQUEST = "fetchsocialfrienddata_request";
            JSONKEY_RESPOND = "fetchsocialfrienddata_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("FriendsSocialID", FriendsSocialID);

            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething<FriendInfo>("FriendsData", FriendsData);
            }
        }
    }
}
