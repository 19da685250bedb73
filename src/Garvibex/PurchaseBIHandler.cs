using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Parses a purchase BI response into a PurchaseBICmd. The success branch is empty and fires no
    /// event, so the only visible result is an error log when the code is not success.
    /// </summary>
    public class PurchaseBIHandler : INetworkHandlerBase
    {
        /// <summary>
        /// A single static instance that GetProtocolMessage returns. It is never filled with
        /// response data.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new PurchaseBICmd();

        public void Execute(JsonObject param)
        {
            PurchaseBICmd message = new PurchaseBICmd();
            ArchiveI archive = new ArchiveI(param);
            archive.DoSomething(message);

            if (message.code == CmdCode.RespondSuccess)
            {
            }
            else
            {
                GameDebug.LogError("cmd:" + message.GetId() + ",receive error:" + message.code);
            }
        }

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }
    }
}
