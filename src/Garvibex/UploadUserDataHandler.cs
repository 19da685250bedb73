using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// Parses a user-data upload response into an UploadUserDataCmd. The HTTP callback event fires
	/// only on a success code, and any other code is logged as an error.
	/// </summary>
	public class UploadUserDataHandler : INetworkHandlerBase
	{
		private	static IProtocolMessageBase 	ProtocolMessage 	= new UploadUserDataCmd();

		//上传玩家数据到服务器
		public void Execute (JsonObject param)
		{
			UploadUserDataCmd message = new UploadUserDataCmd();
			ArchiveI archive = new ArchiveI(param);
			archive.DoSomething(message);

            // Unlike the sync and upload-all handlers, failures here raise no event, so listeners
            // waiting on it hear nothing when an upload fails.
            if (message.code == CmdCode.RespondSuccess)
            {
                HttpCallBackArg arg = new HttpCallBackArg();
                arg.message = message;
                Singleton<EventSystem>.Instance.FireHttpCBEvent(this, arg);
            }
            else
			{
				GameDebug.LogError("cmd:" + message.GetId() + ",receive error:" + message.code);
            };
		}

		public IProtocolMessageBase GetProtocolMessage()
		{
			return ProtocolMessage;
		}
	}
}
