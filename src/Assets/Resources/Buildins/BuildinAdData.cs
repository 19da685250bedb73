/*
 * Holds two rows after the header, whose ItemPercent values, 60 and 40, add up to 100.
 */
namespace Garvibex{

public class BuildinAdData
{
	public string AdData = "Id,SlotType,ItemId,ItemCount,ItemPercent^1,1,90001,100,60^2,3,90004,1,40";
}
}
