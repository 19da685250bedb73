/*
 * Holds only a header of five column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinSignData
{
	public string SignData = "Id,DateTime,FirstReward,SecondReward,ThirdReward";
}
}
