/*
 * Sends a single OrderId as a request-only message with CanSendMulti set. OrderId starts empty, so
 * it is non-null if never assigned.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    public class UseOrderCmd : ProtocolMessage
    {
        public string OrderId = string.Empty;

        public UseOrderCmd()
        {
            Id = "useorder";

            JSONKEY_REQUEST = "useorder_request";
            JSONKEY_RESPOND = "normalcmd_respond";

            CanSendMulti = true;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("OrderId", ref OrderId);
            }
        }
    }
}
