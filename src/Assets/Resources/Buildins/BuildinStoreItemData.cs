namespace Garvibex{

public class BuildinStoreItemData
{
	public string StoreItemData = "Id,ItemId,Count,Price,StartTime,EndTime,DisCount,DisCountStr";
}
}
