/*
 * Holds one row; DailyNeedNum and WeeklyNeedNum list two values joined by '|', and each reward
 * lists pairs joined by a double quote.
 */
namespace Garvibex{

public class BuildinWeekBattleData
{
	public string WeekBattleData = "Id,Levelid,DailyNeedNum,DailyReward,WeeklyNeedNum,WeeklyReward,PerCashCount,LineNumBeforMove,ProperLimiteType^1,180001,10|1000,90001\"100|90002\"10,50|5000,90001\"300|90002\"30,1,0,0";
}
}
