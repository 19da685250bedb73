/*
 * Holds two rows; Star1Reward lists entries split by '|', each three values joined by double
 * quotes, while Star2Reward and Star3Reward are empty.
 */
namespace Garvibex{

public class BuildinHighLevelRewardData
{
	public string HighLevelRewardData = "Id,LevelId,ShowIconName,Star1Reward,Star2Reward,Star3Reward^1,150004,icon_Null,90001\"100\"50|90004\"1\"50,,^2,150104,icon_Null,90001\"200\"50|90005\"1\"50,,";
}
}
