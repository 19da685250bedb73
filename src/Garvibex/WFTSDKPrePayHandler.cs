/*
 * Turns a prepay reply into a WFTSDKPrePayArg and always fires the prepay event with the cmd
 * attached.
 */
using UnityEngine;
using PelviRio;
using SimpleJson;

namespace Garvibex
{	
	public class WFTSDKPrePayHandler : INetworkHandlerBase{
		static IProtocolMessageBase ProtocolMessage = new WFTSDKPrePayCmd();
		
		public WFTSDKPrePayHandler(){}
		public void Execute(JsonObject param)
		{
			WFTSDKPrePayCmd cmd = new WFTSDKPrePayCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);
			WFTSDKPrePayArg arg = new WFTSDKPrePayArg();
			arg.cmd = cmd;
			// resultcode starts at 0 and becomes 1 only when code is RespondSuccess and Token is
			// non-empty; a success with an empty Token still reports 0.
			arg.resultcode = 0;
			Debug.Log(string.IsNullOrEmpty(cmd.Token) ? "prepay token empty" : "prepay token received");
			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess){
				if(!string.IsNullOrEmpty(cmd.Token)){
					arg.resultcode = 1;
				}
			}
			else
			{
				GameDebug.LogError("cmd:"+ cmd.GetId()+",receive error:"+cmd.code);
			}
			EventSystem.Instance.FireWFTSDKPrePayEvent(this,arg);
		}
		
		public IProtocolMessageBase GetProtocolMessage()
		{
			return ProtocolMessage;
		}
	}
}
