/*
 * Holds two rows for LevelScene 1, with NeedCount 1 and 6.
 */
namespace Garvibex{

public class BuildinStarQuestData
{
	public string StarQuestData = "Id,LevelScene,NeedCount,Reward,IconName^1,1,1,90001\"200,icon_Null^2,1,6,90002\"10,icon_Null";
}
}
