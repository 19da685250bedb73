/*
 * On a successful wanted-rank reply, passes the scores and index to AddWantedRank and fires a
 * World refresh-rank event; failures are only logged. FetchFriendsWantedScoreHandler does the same
 * for the Friend ranking.
 */
using System;
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchWantedRankHandler : INetworkHandlerBase
    {
        public FetchWantedRankHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchWantedRankCmd cmd = new FetchWantedRankCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                Singleton<UserDataManager>.Instance.UserInfoData.AddWantedRank(cmd.Scores,cmd.Index);
                RefreshRankArg arg = new RefreshRankArg();
                arg.type = UI.RankType.World;
                // The reply has no level field, so the event is tagged with GameManager's
                // CurrentLevel as it stands when the reply is handled.
                arg.Levelid = Singleton<GameManager>.Instance.CurrentLevel;
                Singleton<EventSystem>.Instance.FireRefreshRankEvent(this,arg);
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchWantedRankCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
