/*
 * Handles the server-time reply. On success the timestamp goes to TimeManager.SetServerTime;
 * failures are only logged.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchServerTimeHandler : INetworkHandlerBase
    {
        public FetchServerTimeHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchServerTime cmd = new FetchServerTime ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                Singleton<TimeManager>.Instance.SetServerTime(cmd.TimeStamp);
                // GetTimeNow is read after SetServerTime, so the log shows the clock once the
                // server timestamp has been applied.
                UnityEngine.Debug.Log("get serverTime:" + Singleton<TimeManager>.Instance.GetTimeNow());
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchServerTime();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
