using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Fills an UploadAllUserDataCmd from the upload response and forwards it through the HTTP
    /// callback event. A non-success code is logged as an error with the command id, and success
    /// needs no extra work here.
    /// </summary>
    public class UploadAllUserDataHandler : INetworkHandlerBase
    {
        private static IProtocolMessageBase ProtocolMessage = new UploadAllUserDataCmd();

        //上传玩家数据到服务器
        public void Execute(JsonObject param)
        {
            UploadAllUserDataCmd message = new UploadAllUserDataCmd();
            ArchiveI archive = new ArchiveI(param);
            archive.DoSomething(message);

            HttpCallBackArg arg = new HttpCallBackArg();
            arg.message = message;
            // Because the event comes before the code check, failed uploads reach listeners too,
            // and they must check code themselves.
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
