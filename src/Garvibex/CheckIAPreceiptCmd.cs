/*
 * Does the same receipt exchange as CheckGPreceiptCmd without the Sign field: ItemId and
 * ReceiptData go out, and the reply fills both again plus an integer Result. Unlike
 * CheckGPreceiptCmd, its constructor leaves CanSendMulti unset.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    public class CheckIAPreceiptCmd : ProtocolMessage
    {
        public int Result;
        public string ItemId;
        public string ReceiptData;

        public CheckIAPreceiptCmd()
        {
            Id = "checkiapreceipt";

            JSONKEY_REQUEST = "checkiapreceipt_request";
            JSONKEY_RESPOND = "checkiapreceipt_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("ItemId", ref ItemId);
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
