/*
 * Sends a record of seven fields: OrderId, ChannelId, ExtraStr, UDID, ProductId, Price and
 * IsVerified. It is request-only, with CanSendMulti set. The string fields start empty, so none is
 * null unless a caller assigns null. Price and IsVerified are plain integers that this class
 * passes through without checking.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    public class UpLoadIAPCmd : ProtocolMessage
    {
        public string OrderId = string.Empty;
        public string ChannelId = string.Empty;
        public string ExtraStr = string.Empty;
        public string UDID = string.Empty;
        public string ProductId = string.Empty;
        public int Price;
        public int IsVerified;

        public UpLoadIAPCmd()
        {
            Id = "uploadiap";

            JSONKEY_REQUEST = "uploadiap_request";
            JSONKEY_RESPOND = "normalcmd_respond";

            CanSendMulti = true;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("OrderId", ref OrderId);
                ar.DoSomething("ChannelId", ref ChannelId);
                ar.DoSomething("ExtraStr", ref ExtraStr);
                ar.DoSomething("UDID", ref UDID);
                ar.DoSomething("ProductId", ref ProductId);
                ar.DoSomething("Price", ref Price);
                ar.DoSomething("IsVerified", ref IsVerified);
            }
        }
    }
}
