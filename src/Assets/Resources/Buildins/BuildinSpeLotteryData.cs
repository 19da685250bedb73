/*
 * Holds two rows; the second parts of LevelPercent, 60 and 40, sum to 100.
 */
namespace Garvibex{

public class BuildinSpeLotteryData
{
	public string SpeLotteryData = "id,item_id,count,LevelPercent^1,92106,3,0\"60^2,91305,1,0\"40";
}
}
