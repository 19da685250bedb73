/*
 * Parses a coupon-code reward response into a GetCouponCodeRewardCmd. Success triggers nothing
 * here, and any other code is logged as an error with the command id.
 */
using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
	public class GetCouponCodeRewardHandler : INetworkHandlerBase
	{
		/// <summary>
		/// A shared template that GetProtocolMessage returns. Execute builds a fresh command for
		/// each response.
		/// </summary>
		private	static IProtocolMessageBase 	ProtocolMessage 	= new GetCouponCodeRewardCmd();

		//获取兑换码奖励
		public void Execute (JsonObject param)
		{
			GetCouponCodeRewardCmd message = new GetCouponCodeRewardCmd();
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
