namespace Garvibex{

public class BuildinAdData
{
	public string AdData = "Id,SlotType,ItemId,ItemCount,ItemPercent";
}
}
