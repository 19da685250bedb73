/*
 * On a successful rank reply, stores the world scores for the level with AddRank and fires a World
 * refresh-rank event. Failures are only logged and fire nothing.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchRankHandler : INetworkHandlerBase
    {
        public FetchRankHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchRankCmd cmd = new FetchRankCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                // int.Parse turns the string LevelId into the level key. It throws on text that is
                // not an integer, which stops both the AddRank call and the event.
                Singleton<UserDataManager>.Instance.UserInfoData.AddRank(int.Parse(cmd.LevelId),cmd.Scores);
                RefreshRankArg arg = new RefreshRankArg();
                arg.type = UI.RankType.World;
                arg.Levelid = int.Parse(cmd.LevelId);
                Singleton<EventSystem>.Instance.FireRefreshRankEvent(this,arg);
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchRankCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
