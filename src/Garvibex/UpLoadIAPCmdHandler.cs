/*
 * Handles the reply to an IAP upload: it deserializes into a fresh UpLoadIAPCmd and only logs,
 * success or failure, with no event and no stored state.
 */
using UnityEngine;
using PelviRio;
using SimpleJson;

namespace Garvibex
{	
	public class UpLoadIAPCmdHandler : INetworkHandlerBase
	{
		/// <summary>
		/// Shared static instance returned by GetProtocolMessage.
		/// </summary>
		static IProtocolMessageBase ProtocolMessage = new UpLoadIAPCmd();
		
		public UpLoadIAPCmdHandler(){}
		public void Execute(JsonObject param)
		{
			UpLoadIAPCmd cmd = new UpLoadIAPCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);
			
			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess)
			{							
				GameDebug.Log("upload iap info ok");
			}
			else
			{
				GameDebug.LogError("cmd:"+ cmd.GetId()+",receive error:"+cmd.code);
			}
		}
		
		public IProtocolMessageBase GetProtocolMessage()
		{
			return ProtocolMessage;
		}
	}
}
