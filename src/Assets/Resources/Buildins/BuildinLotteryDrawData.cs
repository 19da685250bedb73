/*
 * Holds four rows; the second parts of LevelPercent, 40, 20, 30 and 10, sum to 100.
 */
namespace Garvibex{

public class BuildinLotteryDrawData
{
	public string LotteryDrawData = "id,item_id,count,LevelPercent^1,91306,1,0\"40^2,92106,1,0\"20^3,90004,1,0\"30^4,90015,1,0\"10";
}
}
