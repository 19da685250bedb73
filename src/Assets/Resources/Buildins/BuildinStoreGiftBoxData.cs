/*
 * Holds two rows, each an Id, an ItemId and a Price.
 */
namespace Garvibex{

public class BuildinStoreGiftBoxData
{
	public string StoreGiftBoxData = "Id,ItemId,Price^1,90063,250^2,90064,120";
}
}
