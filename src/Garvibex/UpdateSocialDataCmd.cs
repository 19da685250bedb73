/*
 * Sends a SocialUserID together with the UDID in one request-only message, using the shared
 * normalcmd_respond reply key. No reply fields are read into this object.
 */
using PelviRio;

namespace Garvibex
{
    public class UpdateSocialDataCmd : ProtocolMessage
    {
        public string SocialUserID;
        public string UDID;

        public UpdateSocialDataCmd()
        {
            Id = "updatesocialdata";

            JSONKEY_REQUEST = "updatesocialdata_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("UDID", ref UDID);
            }
        }
    }
}
