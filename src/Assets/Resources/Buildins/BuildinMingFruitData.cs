namespace Garvibex{

public class BuildinMingFruitData
{
	public string MingFruitData = "Id,ItemId,GetRewardTime,Percent";
}
}
