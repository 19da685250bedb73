/*
 * Reads one TimeStamp back as a string and adds no request fields beyond what base.Serialize
 * writes. The string is left unparsed here.
 */
using PelviRio;


namespace Garvibex
{
    public class FetchServerTime : ProtocolMessage
    {
        public string TimeStamp;

        public FetchServerTime()
        {
            Id = "fetchservertime";

            JSONKEY_REQUEST = "fetchservertime_request";
            JSONKEY_RESPOND = "fetchservertime_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsReceiving())
            {
                ar.DoSomething("TimeStamp", ref TimeStamp);
            }
        }
    }
}
