namespace Garvibex{

public class BuildinSlotData
{
	public string SlotData = "Id,SlotType,ItemId,ItemCount,ItemPercent";
}
}
