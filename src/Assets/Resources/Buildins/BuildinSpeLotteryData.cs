namespace Garvibex{

public class BuildinSpeLotteryData
{
	public string SpeLotteryData = "id,item_id,count,LevelPercent";
}
}
