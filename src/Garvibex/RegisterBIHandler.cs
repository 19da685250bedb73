using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// Parses a register BI response into a RegisterBICmd. Nothing is fired, and a non-success code
	/// is logged with the command id.
	/// </summary>
	public class RegisterBIHandler : INetworkHandlerBase
	{
		/// <summary>
		/// This static instance is what GetProtocolMessage hands out. Each response gets its own
		/// new command.
		/// </summary>
		private	static IProtocolMessageBase 	ProtocolMessage 	= new RegisterBICmd();

		public void Execute (JsonObject param)
		{
			RegisterBICmd message = new RegisterBICmd();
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
