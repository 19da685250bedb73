using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Fills a TrySyncUserDataCmd from the sync response and passes it to listeners through the
    /// HTTP callback event. The success branch is empty, so only non-success codes produce anything
    /// here, in the form of an error log.
    /// </summary>
    public class TrySyncUserDataHandler : INetworkHandlerBase
    {
        private static IProtocolMessageBase ProtocolMessage = new TrySyncUserDataCmd();

        //请求玩家数据
        public void Execute(JsonObject param)
        {
            TrySyncUserDataCmd message = new TrySyncUserDataCmd();
            ArchiveI archive = new ArchiveI(param);
            archive.DoSomething(message);

            HttpCallBackArg arg = new HttpCallBackArg();
            arg.message = message;
            // This fires before the code check, so listeners receive failed sync responses as well
            // and need to check code themselves.
            Singleton<EventSystem>.Instance.FireHttpCBEvent(this, arg);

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
