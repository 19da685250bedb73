/*
 * On a successful friends-wanted-score reply, hands the scores and index to AddWantedFriendScore
 * and fires a Friend refresh-rank event. Failures are only logged.
 */
using System;
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchFriendsWantedScoreHandler : INetworkHandlerBase
    {
        public FetchFriendsWantedScoreHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchFriendsWantedScoreCmd cmd = new FetchFriendsWantedScoreCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                Singleton<UserDataManager>.Instance.UserInfoData.AddWantedFriendScore(cmd.Scores,cmd.Index);
                RefreshRankArg arg = new RefreshRankArg();
                arg.type = UI.RankType.Friend;
                // The reply carries no level id, so the event uses GameManager's CurrentLevel at
                // the moment the reply is handled. FetchFriendsScoreHandler, by contrast, parses
                // the level from the command.
                arg.Levelid = Singleton<GameManager>.Instance.CurrentLevel;
                Singleton<EventSystem>.Instance.FireRefreshRankEvent(this,arg);
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchFriendsWantedScoreCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
