/*
 * Sends an add-friend request and reads back the friend's profile through one Serialize that
 * branches on the IArchive direction. When sending it writes only the player's UDID and
 * FriendUDID. When receiving it reads UDID, Name, IconIndex, Progress, TotalStar and ActiveTime,
 * then derives ActiveDate from ActiveTime and forces Progress into range.
 */
using System;
using PelviRio;

namespace Garvibex
{
    public class AddFriendCmd : ProtocolMessage
    {
        public string UDID;
        public string FriendUDID;
        public string Name;
        public int IconIndex;
        public int Progress;
        public int TotalStar;
        public string ActiveTime;
        public DateTime ActiveDate;

        public AddFriendCmd()
        {
            Id = "addfriend";

            JSONKEY_REQUEST = "addfriend_request";
            JSONKEY_RESPOND = "addfriend_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("FriendUDID", ref FriendUDID);

            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("Name", ref Name);
                ar.DoSomething("IconIndex", ref IconIndex);
                ar.DoSomething("Progress", ref Progress);
                ar.DoSomething("TotalStar", ref TotalStar);
                ar.DoSomething("ActiveTime", ref ActiveTime);
                try
                {
                    // Keeps only the first 10 characters, the length of the yyyy-MM-dd pattern, so
                    // a value with a trailing time part still parses exactly. A null ActiveTime
                    // throws here and is handled by the catch.
                    if (ActiveTime.Length > 10)
                    {
                        ActiveTime = ActiveTime.Substring(0, 10);
                    }
                    ActiveDate = DateTime.ParseExact(ActiveTime, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception erre)
                {
                    GameDebug.LogWarning("FriendActiveTime Error!:" + ActiveTime + erre.ToString());
                    // When parsing fails for any reason, ActiveDate falls back to the current time
                    // from TimeManager, so it is set on every receive.
                    ActiveDate = Singleton<TimeManager>.Instance.GetTimeNow();
                }
                // Values below 0 or above 65535 become 0: -1 reads as 0, and so does 70000.
                if (Progress < 0 || Progress > 65535) //如果传进来的是错的
                {
                    Progress = 0;
                }
            }
        }
    }
}
