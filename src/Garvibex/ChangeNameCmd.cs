/*
 * Sends a rename request with UDID and NewName and reads no reply fields. Its reply key is
 * normalcmd_respond, which several other request-only commands here share.
 */
using PelviRio;

namespace Garvibex
{
    public class ChangeNameCmd : ProtocolMessage
    {
        public string UDID;
        public string NewName;

        public ChangeNameCmd()
        {
            Id = "changename";

            JSONKEY_REQUEST = "changename_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("NewName", ref NewName);
            }
        }
    }
}
