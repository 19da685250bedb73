/*
 * Handles the reply to a receipt check: the deserialized CheckIAPreceiptCmd becomes a
 * CheckReceiptArg and goes out through FireCheckReceiptEvent, the same event CheckGPreceiptHandler
 * raises, with this handler as sender.
 */
using UnityEngine;
using PelviRio;
using SimpleJson;

namespace Garvibex
{	
	public class CheckIAPreceiptHandler : INetworkHandlerBase
	{
		static IProtocolMessageBase ProtocolMessage = new CheckIAPreceiptCmd();
		
		public CheckIAPreceiptHandler(){}
		public void Execute(JsonObject param)
		{
			CheckIAPreceiptCmd cmd = new CheckIAPreceiptCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);

			CheckReceiptArg arg = new CheckReceiptArg();

			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess)
			{
				arg.productid = cmd.ItemId;
				arg.receiptdata = cmd.ReceiptData;
				arg.success = cmd.Result == 0? false:true; 
			}
			else
			{
				// On an error code the product and receipt fields are left unset; only success
				// false is sent.
				arg.success = false; 
				GameDebug.LogError("cmd:"+ cmd.GetId()+",receive error:"+cmd.code);
			}
			EventSystem.Instance.FireCheckReceiptEvent(this,arg);
		}
		
		public IProtocolMessageBase GetProtocolMessage()
		{
			return ProtocolMessage;
		}
	}
}
