namespace Garvibex{

public class BuildinStoreItemData
{
	public string StoreItemData = "Id,ItemId,Count,Price,StartTime,EndTime,DisCount,DisCountStr^1,90016,1,60,,,0,";
}
}
