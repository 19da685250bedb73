/*
 * Holds only a header of column names, the same four as LotteryDrawData's, and no rows.
 */
namespace Garvibex{

public class BuildinActLotteryData
{
	public string ActLotteryData = "id,item_id,count,LevelPercent";
}
}
