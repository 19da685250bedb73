namespace Garvibex{

public class BuildinActiveData
{
	public string ActiveData = "Id,Type,StartTime,EndTime,OpenTimeInDay,EndTimeInDay,OpenDayOfWeek,ActiveName,ActiveImage,ActiveTipId,ActiveArg1,ActiveArg2,ActiveIcon,ActiveCanSee,PriorLevel";
}
}
