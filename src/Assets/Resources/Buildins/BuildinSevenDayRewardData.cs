namespace Garvibex{

public class BuildinSevenDayRewardData
{
	public string SevenDayRewardData = "Id,Reward";
}
}
