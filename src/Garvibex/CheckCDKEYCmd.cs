/*
 * Sends a CDKEY string and reads back one integer, CDKEYCode. The key is only written and the code
 * only read, so each keeps its value when the other direction runs.
 */
using PelviRio;

namespace Garvibex
{
    public class CheckCDKEYCmd : ProtocolMessage
    {
        public string CDKEY;
        public int CDKEYCode;

        public CheckCDKEYCmd()
        {
            Id = "checkcdkey";

            JSONKEY_REQUEST = "checkcdkey_request";
            JSONKEY_RESPOND = "checkcdkey_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("CDKEY", ref CDKEY);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("CDKEYCode", ref CDKEYCode);
            }
        }
    }
}
