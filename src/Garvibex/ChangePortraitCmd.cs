/*
 * Sends UDID, IconIndex, IsUseSocialHead and SocialHeadUrl as a request-only message. Nothing is
 * read on receive beyond what base.Serialize handles.
 */
using PelviRio;

namespace Garvibex
{
    public class ChangePortraitCmd : ProtocolMessage
    {
        public string UDID;
        public int IconIndex;
        public int IsUseSocialHead;
        /// <summary>
        /// Starts as an empty string, so an unset URL goes out as empty rather than null.
        /// </summary>
        public string SocialHeadUrl = string.Empty;

        public ChangePortraitCmd()
        {
            Id = "changeportrait";

            JSONKEY_REQUEST = "changeportrait_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("IconIndex", ref IconIndex);
                ar.DoSomething("IsUseSocialHead", ref IsUseSocialHead);
                ar.DoSomething("SocialHeadUrl", ref SocialHeadUrl);
            }
        }
    }
}
