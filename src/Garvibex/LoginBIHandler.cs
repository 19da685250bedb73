/*
 * Parses a login BI response into a LoginBICmd. No event is fired. Only a non-success code has an
 * effect, and that effect is an error log naming the command id and code.
 */
using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class LoginBIHandler : INetworkHandlerBase
    {
        /// <summary>
        /// A static instance shared by all handler objects and returned as-is by
        /// GetProtocolMessage.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new LoginBICmd();

        public void Execute(JsonObject param)
        {
            LoginBICmd message = new LoginBICmd();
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
