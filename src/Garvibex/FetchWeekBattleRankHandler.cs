/*
 * Applies a week-battle world rank reply, following the same steps as the friends-score handler
 * but calling AddWeekBattleRank and tagging the refresh with RankType.World.
 */
using UnityEngine;
using PelviRio;
using SimpleJson;

namespace Garvibex
{	
	public class FetchWeekBattleRankHandler : INetworkHandlerBase
	{
		static IProtocolMessageBase ProtocolMessage = new FetchWeekBattleRankCmd();
		
		public FetchWeekBattleRankHandler(){}
		public void Execute(JsonObject param)
		{
			FetchWeekBattleRankCmd cmd = new FetchWeekBattleRankCmd();
			ArchiveI ar = new ArchiveI(param);
			//反序列化，通过反射方式自动调用message的Serialize方法
			ar.DoSomething(cmd);
			
			//处理消息逻辑
			if(cmd.code == CmdCode.RespondSuccess)
			{							
				UserDataManager.Instance.UserInfoData.AddWeekBattleRank( cmd.Scores);
				

				RefreshRankArg arg = new RefreshRankArg();
				// The type is the only difference from the refresh arg built by
				// FetchFriendsWeekBattleScoreHandler; both use the current level.
				arg.type = UI.RankType.World;
				
				arg.Levelid = GameManager.Instance.CurrentLevel;
				EventSystem.Instance.FireRefreshRankEvent(this, arg);
			}
			else
			{
				// A failed reply leaves the stored rank untouched and fires no refresh.
				GameDebug.LogError("cmd:"+ cmd.GetId()+",receive error:"+cmd.code);
			}
		}
		
		public IProtocolMessageBase GetProtocolMessage()
		{
			return ProtocolMessage;
		}
	}
}
