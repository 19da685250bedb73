/*
 * Handles the reply to a lost-score update; on RespondSuccess it logs and tells UserLevelData the
 * score update succeeded, otherwise it logs the error.
 */
using UnityEngine;
using PelviRio;
using SimpleJson;

namespace Garvibex
{	
	public class UpdateLostScoreHandler : INetworkHandlerBase
	{
		static IProtocolMessageBase ProtocolMessage = new UpdateLostScoreCmd();
		
		public UpdateLostScoreHandler(){}
		public void Execute(JsonObject param)
		{
			UpdateLostScoreCmd cmd = new UpdateLostScoreCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);
			
			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess)
			{							
				GameDebug.Log("update lost score ok");
				// Only reached on success, so a failed reply leaves UserLevelData without this
				// call.
				UserDataManager.Instance.UserLevelData.UpdateScoreSuccess();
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
