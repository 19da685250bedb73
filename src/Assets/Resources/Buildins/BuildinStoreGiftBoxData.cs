namespace Garvibex{

public class BuildinStoreGiftBoxData
{
	public string StoreGiftBoxData = "Id,ItemId,Price";
}
}
