/*
 * Sends an OpenId and reads back two string lists, OrderId and ProductName. Each list is read
 * separately, so any pairing of an order with a product name by position depends on the reply
 * itself.
 */
using PelviRio;
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex
{
    public class MsdkCheckOrderCmd : ProtocolMessage
    {
        public string OpenId;
        public List<string> OrderId = new List<string>();
        public List<string> ProductName = new List<string>();

        public MsdkCheckOrderCmd()
        {
            Id = "msdkcheckorder";

            JSONKEY_REQUEST = "msdkcheckorder_request";
            JSONKEY_RESPOND = "msdkcheckorder_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("OpenId", ref OpenId);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("OrderId", OrderId);
                ar.DoSomething("ProductName", ProductName);
            }
        }
    }
}
