/*
 * Fills a FetchSocialProgressCmd from the response and broadcasts it through the generic HTTP
 * callback event. It then logs an error with the command id if the code is not success.
 */
using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
	public class FetchSocialProgressHandler : INetworkHandlerBase
	{
		private	static IProtocolMessageBase 	ProtocolMessage 	= new FetchSocialProgressCmd();

		public void Execute (JsonObject param)
		{
			FetchSocialProgressCmd message = new FetchSocialProgressCmd();
			ArchiveI archive = new ArchiveI(param);
			archive.DoSomething(message);

            HttpCallBackArg arg = new HttpCallBackArg();
            arg.message = message;
            // The event fires before the code check, so listeners also get failed responses and
            // must check code themselves.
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
