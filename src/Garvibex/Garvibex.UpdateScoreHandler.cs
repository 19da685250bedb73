/*
 * Handles the reply to a score upload. On success it logs and calls
 * UserLevelData.UpdateScoreSuccess. On any other code it only logs the error, and this handler
 * leaves level data untouched.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class UpdateScoreHandler : INetworkHandlerBase
    {
        public UpdateScoreHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            UpdateScoreCmd cmd = new UpdateScoreCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                GameDebug.Log("update score ok");
                Singleton<UserDataManager>.Instance.UserLevelData.UpdateScoreSuccess();
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// GetProtocolMessage returns this shared static instance, not the command decoded in
        /// Execute.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new UpdateScoreCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
