/*
 * Sends UDID and a FriendId list as a request-only message, so one request can name several
 * friends. The list is passed to DoSomething without ref, as other list fields in these commands
 * are.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class DelFriendCmd : ProtocolMessage
    {
        public string UDID;
        public List<string> FriendId = new List<string>();

        public DelFriendCmd()
        {
            Id = "delfriend";

            JSONKEY_REQUEST = "delfriend_request";
            JSONKEY_RESPOND = "normalcmd_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("FriendId", FriendId);

            }
        }
    }
}
