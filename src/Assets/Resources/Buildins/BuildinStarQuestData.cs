namespace Garvibex{

public class BuildinStarQuestData
{
	public string StarQuestData = "Id,LevelScene,NeedCount,Reward,IconName";
}
}
