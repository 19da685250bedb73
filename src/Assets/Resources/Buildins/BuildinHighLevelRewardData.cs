namespace Garvibex{

public class BuildinHighLevelRewardData
{
	public string HighLevelRewardData = "Id,LevelId,ShowIconName,Star1Reward,Star2Reward,Star3Reward";
}
}
