/*
 * Round-trips a receipt. Sending writes ItemId, Sign and ReceiptData. Receiving reads ItemId and
 * ReceiptData back with an integer Result. Sign is never read back. The reply key is the same
 * checkiapreceipt_respond that CheckIAPreceiptCmd uses, and CanSendMulti is set in the
 * constructor.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    public class CheckGPreceiptCmd : ProtocolMessage
    {
        public string Sign;
        public int Result;
        public string ItemId;
        public string ReceiptData;

        public CheckGPreceiptCmd()
        {
            Id = "checkgpreceipt";

            JSONKEY_REQUEST = "checkgpreceipt_request";
            JSONKEY_RESPOND = "checkiapreceipt_respond";

            CanSendMulti = true;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("ItemId", ref ItemId);
                ar.DoSomething("Sign", ref Sign);
                ar.DoSomething("ReceiptData", ref ReceiptData);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("ItemId", ref ItemId);
                ar.DoSomething("ReceiptData", ref ReceiptData);
                ar.DoSomething("Result", ref Result);
            }
        }
    }
}
