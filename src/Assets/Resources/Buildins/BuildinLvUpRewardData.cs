namespace Garvibex{

public class BuildinLvUpRewardData
{
	public string LvUpRewardData = "Id,LearnBlockType,LearnProgress,LvUpReward";
}
}
