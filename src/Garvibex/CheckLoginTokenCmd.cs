/*
 * Sends the LK token with its SocialType and reads back SocialUDID and CheckCode. The sent and
 * received fields do not overlap, so LK and SocialType keep their local values after a reply is
 * read into the same object.
 */
using PelviRio;

namespace Garvibex
{
    public class CheckLoginTokenCmd : ProtocolMessage
    {
        public string LK;
        public string SocialType;
        public string SocialUDID;
        public string CheckCode;

        public CheckLoginTokenCmd()
        {
            Id = "checklk";

            JSONKEY_REQUEST = "checklk_request";
            JSONKEY_RESPOND = "checklk_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("LK", ref LK);
                ar.DoSomething("SocialType", ref SocialType);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("SocialUDID", ref SocialUDID);
                ar.DoSomething("CheckCode", ref CheckCode);
            }
        }

    }
}
