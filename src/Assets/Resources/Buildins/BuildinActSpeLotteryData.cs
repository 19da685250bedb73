/*
 * Holds only a header of column names, the same four as LotteryDrawData's, and no rows.
 */
namespace Garvibex{

public class BuildinActSpeLotteryData
{
	public string ActSpeLotteryData = "id,item_id,count,LevelPercent";
}
}
