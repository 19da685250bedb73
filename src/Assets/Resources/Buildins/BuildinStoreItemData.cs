/*
 * Holds eight rows of Id, ItemId, Count and Price; in each, StartTime, EndTime and DisCountStr are
 * empty and DisCount is 0.
 */
namespace Garvibex{

public class BuildinStoreItemData
{
	public string StoreItemData = "Id,ItemId,Count,Price,StartTime,EndTime,DisCount,DisCountStr^1,90016,1,60,,,0,^2,90015,1,100,,,0,^3,90014,1,150,,,0,^4,90017,1,120,,,0,^5,90018,1,120,,,0,^6,90004,1,40,,,0,^7,90005,1,100,,,0,^8,90006,1,180,,,0,";
}
}
