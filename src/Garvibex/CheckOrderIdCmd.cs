/*
 * Checks one order. OrderId is written on send and read again on receive, alongside RespondCode
 * and ProductName, and CanSendMulti is set. OrderId and ProductName start as empty strings, so
 * both are non-null before any reply is read.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    public class CheckOrderIdCmd : ProtocolMessage
    {
        public string OrderId = string.Empty;
        public int RespondCode;
        public string ProductName = string.Empty;

        public CheckOrderIdCmd()
        {
            Id = "checkorderid";

            JSONKEY_REQUEST = "checkorderid_request";
            JSONKEY_RESPOND = "checkorderid_respond";

            CanSendMulti = true;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("OrderId", ref OrderId);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("OrderId", ref OrderId);
                ar.DoSomething("RespondCode", ref RespondCode);
                ar.DoSomething("ProductName", ref ProductName);
            }
        }
    }
}
