/*
 * Holds four reply handlers for checking and using orders. Each Execute deserializes the JSON into
 * a new command object and logs an error when code is not RespondSuccess. The two check handlers
 * then pass the whole cmd to an event on either outcome, while the two use handlers only log. Each
 * class keeps one static command instance for GetProtocolMessage, which Execute does not write
 * into.
 */
using UnityEngine;
using PelviRio;
using SimpleJson;

namespace Garvibex{	public class CheckOrderIdHandler : INetworkHandlerBase
	{
		/// <summary>
		/// Shared by all instances of this handler and handed out by GetProtocolMessage; response
		/// data goes into the per-call cmd instead.
		/// </summary>
		static IProtocolMessageBase ProtocolMessage = new CheckOrderIdCmd();
		
		public CheckOrderIdHandler(){}
		public void Execute(JsonObject param)
		{
			CheckOrderIdCmd cmd = new CheckOrderIdCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);
			
			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess)
			{

			}
			else
			{
				GameDebug.LogError("cmd:"+ cmd.GetId()+",receive error:"+cmd.code);
			}
				// Built after the code check, so it is raised on both outcomes; the success branch
				// adds nothing, so listeners get the raw cmd and must test cmd.code themselves.
				CheckOrderBackArg arg = new CheckOrderBackArg();
				arg.cmd = cmd;
				EventSystem.Instance.FireCheckOrderBackEvent(this,arg);
		}
		
		public IProtocolMessageBase GetProtocolMessage()
		{
			return ProtocolMessage;
		}
	}	public class UseOrderHandler : INetworkHandlerBase
	{
		static IProtocolMessageBase ProtocolMessage = new UseOrderCmd();
		
		public UseOrderHandler(){}
		public void Execute(JsonObject param)
		{
			UseOrderCmd cmd = new UseOrderCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);
			
			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess)
			{				
				// This handler raises no event on either outcome; the result only reaches the log.
				GameDebug.Log("useorder success");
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
	}	public class MsdkCheckOrderHandler : INetworkHandlerBase
	{
		static IProtocolMessageBase ProtocolMessage = new MsdkCheckOrderCmd();
		
		public MsdkCheckOrderHandler(){}
		public void Execute(JsonObject param)
		{
			MsdkCheckOrderCmd cmd = new MsdkCheckOrderCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);
			// The arg wraps the cmd before the code is checked and is fired after the if, so a
			// failed reply still reaches FireMSDKCheckOrderEvent.
			MSDKCheckOrderBackArg arg = new MSDKCheckOrderBackArg();
			arg.cmd = cmd;
			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess)
			{

			}
			else
			{
				GameDebug.LogError("cmd:"+ cmd.GetId()+",receive error:"+cmd.code);
			}
			EventSystem.Instance.FireMSDKCheckOrderEvent(this,arg);
		}
		
		public IProtocolMessageBase GetProtocolMessage()
		{
			return ProtocolMessage;
		}
	}	public class MsdkUseOrderHandler : INetworkHandlerBase
	{
		static IProtocolMessageBase ProtocolMessage = new MsdkUseOrderCmd();
		
		public MsdkUseOrderHandler(){}
		public void Execute(JsonObject param)
		{
			MsdkUseOrderCmd cmd = new MsdkUseOrderCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);
			
			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess)
			{				
				GameDebug.Log("use msdkorder success");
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
