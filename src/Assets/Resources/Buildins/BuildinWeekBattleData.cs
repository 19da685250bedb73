namespace Garvibex{

public class BuildinWeekBattleData
{
	public string WeekBattleData = "Id,Levelid,DailyNeedNum,DailyReward,WeeklyNeedNum,WeeklyReward,PerCashCount,LineNumBeforMove,ProperLimiteType";
}
}
