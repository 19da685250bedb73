/*
 * Holds three rows whose ItemPercent values, 50, 20 and 30, add up to 100.
 */
namespace Garvibex{

public class BuildinSlotData
{
	public string SlotData = "Id,SlotType,ItemId,ItemCount,ItemPercent^1,1,90001,300,50^2,2,90002,5,20^3,3,90015,1,30";
}
}
