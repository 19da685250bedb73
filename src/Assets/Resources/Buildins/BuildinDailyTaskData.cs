namespace Garvibex{

public class BuildinDailyTaskData
{
	public string DailyTaskData = "Id,TaskType,TaskDes,NeedCount,Reward";
}
}
