namespace Garvibex{

public class BuildinCharRewardData
{
	public string CharRewardData = "Id,QuestGroupIndex,Type,TypeArg1,TypeArg2,Reward,QuestName,QuestDes";
}
}
