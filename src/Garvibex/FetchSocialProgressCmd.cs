/*
 * Sends SocialUserID and reads back three integers: ServerProgress, ServerCoin and ServerCash.
 * These are a subset of what FetchUserDataCmd returns. The ID is only written, so a reply does not
 * change it.
 */
using PelviRio;
using UnityEngine;


namespace Garvibex
{
    public class FetchSocialProgressCmd : ProtocolMessage
    {
        public string SocialUserID;
        public int ServerProgress;
        public int ServerCoin;
        public int ServerCash;
       
        public FetchSocialProgressCmd()
        {
            Id = "fetchsocialprogress";

            JSONKEY_REQUEST = "fetchsocialprogress_request";
            JSONKEY_RESPOND = "fetchsocialprogress_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("ServerProgress", ref ServerProgress);
                ar.DoSomething("ServerCoin", ref ServerCoin);
                ar.DoSomething("ServerCash", ref ServerCash);
            }
        }
    }
}
