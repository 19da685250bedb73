/*
 * Sends SocialUserID, DeviceID and the local Progress. It reads back RespondCode plus
 * ServerProgress, ServerCoin and ServerCash. None of the sent fields are read back, so after a
 * reply Progress still holds the local value while ServerProgress holds the reply's, and the two
 * can be compared on the same object.
 */
using System;

using PelviRio;

namespace Garvibex
{
    public class TrySyncUserDataCmd : ProtocolMessage
    {
        public string SocialUserID;
        public string DeviceID;
        public int Progress;
        public int RespondCode;
        public int ServerProgress;
        public int ServerCoin;
        public int ServerCash;

        public TrySyncUserDataCmd()
        {
            Id = "trysyncuserdata";

            JSONKEY_REQUEST = "trysyncuserdata_request";
            JSONKEY_RESPOND = "trysyncuserdata_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("DeviceID", ref DeviceID);
                ar.DoSomething("Progress", ref Progress);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("RespondCode", ref RespondCode);
                ar.DoSomething("ServerProgress", ref ServerProgress);
                ar.DoSomething("ServerCoin", ref ServerCoin);
                ar.DoSomething("ServerCash", ref ServerCash);
            }
        }
    }
}
