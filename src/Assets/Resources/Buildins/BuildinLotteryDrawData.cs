namespace Garvibex{

public class BuildinLotteryDrawData
{
	public string LotteryDrawData = "id,item_id,count,LevelPercent";
}
}
