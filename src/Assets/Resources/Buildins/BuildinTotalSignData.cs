/*
 * Holds only a header of four column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinTotalSignData
{
	public string TotalSignData = "Id,DateTime,NeedCount,Reward";
}
}
