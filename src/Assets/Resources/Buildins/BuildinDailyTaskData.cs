/*
 * Holds four rows; each Reward cell is two values joined by a double quote.
 */
namespace Garvibex{

public class BuildinDailyTaskData
{
	public string DailyTaskData = "Id,TaskType,TaskDes,NeedCount,Reward^1,1,187701,1,90001\"100^2,7,187702,1,90001\"50^3,9,187703,1,90002\"5^4,8,187704,3,90002\"10";
}
}
