/*
 * Holds four rows under a header of 15 column names, each row split off by '^' and its cells by
 * ','. All four rows share StartTime, EndTime, OpenTimeInDay 0 and EndTimeInDay 24, and leave
 * OpenDayOfWeek and ActiveImage as empty cells.
 */
namespace Garvibex{

public class BuildinActiveData
{
	public string ActiveData = "Id,Type,StartTime,EndTime,OpenTimeInDay,EndTimeInDay,OpenDayOfWeek,ActiveName,ActiveImage,ActiveTipId,ActiveArg1,ActiveArg2,ActiveIcon,ActiveCanSee,PriorLevel^500001,5,2026-01-01 00,2036-01-01 00,0,24,,0,,0,90061,garvibex_gift_1,,0,0^500002,6,2026-01-01 00,2036-01-01 00,0,24,,0,,0,90062,garvibex_gift_6,,0,0^500003,11,2026-01-01 00,2036-01-01 00,0,24,,0,,0,0,,,0,0^500004,12,2026-01-01 00,2036-01-01 00,0,24,,0,,0,0,WeekBattle,,0,0";
}
}
