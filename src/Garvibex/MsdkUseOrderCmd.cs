/*
 * Sends an OpenId with an OrderId list of strings and sets CanSendMulti. It reads nothing back
 * beyond the base fields. Its OrderId list has the same form as the one MsdkCheckOrderCmd reads.
 */
using PelviRio;
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex
{
    public class MsdkUseOrderCmd : ProtocolMessage
    {
        public string OpenId;
        public List<string> OrderId = new List<string>();

        public MsdkUseOrderCmd()
        {
            Id = "msdkuseorder";

            JSONKEY_REQUEST = "msdkuseorder_request";
            JSONKEY_RESPOND = "normalcmd_respond";

            CanSendMulti = true;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("OpenId", ref OpenId);
                ar.DoSomething("OrderId", OrderId);
            }
        }
    }
}
