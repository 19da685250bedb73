/*
 * On a successful friends-score reply, stores the scores for the level in UserInfoData and fires a
 * Friend refresh-rank event for that level. Failures are only logged.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchFriendsScoreHandler : INetworkHandlerBase
    {
        public FetchFriendsScoreHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchFriendsScoreCmd cmd = new FetchFriendsScoreCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                // LevelId arrives as a string and is parsed twice, once for AddFriendsScore and
                // once for the event. "12" gives level 12, while non-numeric text makes int.Parse
                // throw before anything is stored.
                Singleton<UserDataManager>.Instance.UserInfoData.AddFriendsScore(int.Parse(cmd.LevelId),cmd.Scores);
                RefreshRankArg arg = new RefreshRankArg();
                arg.type = UI.RankType.Friend;
                arg.Levelid = int.Parse(cmd.LevelId);
                Singleton<EventSystem>.Instance.FireRefreshRankEvent(this,arg);
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchFriendsScoreCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
