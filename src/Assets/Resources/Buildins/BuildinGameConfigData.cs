/*
 * Holds a single row of settings under a header of 42 column names, cells split by ','. A cell may
 * list values joined by '|', as Portrait does with six ids, and those items may themselves be
 * pairs joined by a double quote, as in both PassLevel1 cells.
 */
namespace Garvibex{

public class BuildinGameConfigData
{
	public string GameConfigData = "ReplyEnergyTime,BuyEnergyCoin,Portrait,CallOneStoreCost,CallTenStoreCost,CallTenDefaultDisCount,CallTenDisCountString,FreeCallTime,DivinationCost,CallDivCardAgainCost,FinishLearnCost,LearnSixHourCost,LearnTwelveHourCost,DivCardWeaponRP,DivCardEquipRP,DivCardCharRP,DivCardPieceRP,HighLevelCanPlayTime,HighLevelBuyTimeCost,HighLevelCanBuyTime,SkillCostBlock,PassLevel1_Android,PassLevel1_IOS,LearnRewardItemSix,LearnRewardItemTwelve,MingFruitCanGetTime,WorldTreeFinishCost,FailCountBeforeAdjust,FailMinPercentage,WantedBuyTimeCost,WantedCanPlayTime,WantedCanBuyTime,SharedReward,WeekBattleCanPlayTime,WeekBattleCanBuyTime,WeekBattleBuyTimeCost,OpenLevelCount,CashItemPercent,OpenCodePanel,ShowQQ,AdCanPlayTime,AdCanAddMoveTime^300,10,60001|60002|60003|60004|60005|60006,100,900,9,187501,24,10,5,10,5,10,1,1,1,1,3,10,3,3,90001\"100|90002\"10,90001\"100|90002\"10,90051,90051,8,1,3,30,10,3,3,50|30|20,3,3,10,30,0.1|0.2|0.3,1,0,5,5";
}
}
