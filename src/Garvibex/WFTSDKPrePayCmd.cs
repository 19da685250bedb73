/*
 * Sends a RequestJson string and reads back a Token. Its constructor sets Server to
 * ServerType.Pay, which no other command in this set changes.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    public class WFTSDKPrePayCmd : ProtocolMessage
    {
        public string RequestJson;
        public string Token;

        public WFTSDKPrePayCmd()
        {
            Id = "swiftpasspre";

            JSONKEY_REQUEST = "swiftpasspre_request";
            JSONKEY_RESPOND = "swiftpasspre_respond";
            Server = ServerType.Pay;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("RequestJson", ref RequestJson);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("Token", ref Token);
            }
        }
    }
}
