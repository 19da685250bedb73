/*
 * Turns the reply to a CDKEY check into a CheckCDKEYArg and fires the check event on every path,
 * so listeners always hear back.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
	public class CheckCDKEYCmdHandler : INetworkHandlerBase
	{
		public CheckCDKEYCmdHandler ()
		{
		}
		
		public void Execute (JsonObject param)
		{
			CheckCDKEYCmd cmd = new CheckCDKEYCmd ();
			ArchiveI ar = new ArchiveI (param);
			ar.DoSomething (cmd);

            CheckCDKEYArg arg = new CheckCDKEYArg();
			// On success arg.code is copied from cmd.CDKEYCode. A TimeOut code sets 3 and any
			// other code sets 2, and both of those cases are logged as errors.
			if (cmd.code == CmdCode.RespondSuccess) {
                arg.code = cmd.CDKEYCode;
			} else if (cmd.code == CmdCode.TimeOut) {
                arg.code = 3;
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
			} else {
                arg.code = 2;
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
			}

            Singleton<EventSystem>.Instance.FireCheckCDKEYEvent(this,arg);
		}

		private static IProtocolMessageBase ProtocolMessage = new CheckCDKEYCmd ();

		public IProtocolMessageBase GetProtocolMessage ()
		{
			return ProtocolMessage;
		}

	}
}
