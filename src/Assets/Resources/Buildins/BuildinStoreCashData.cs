/*
 * Holds three rows; ShowDate is empty and CanBuyMaxCount is 3 in each.
 */
namespace Garvibex{

public class BuildinStoreCashData
{
	public string StoreCashData = "Id,ItemId,Count,Price,ShowDate,CanBuyMaxCount^1,90015,1,10,,3^2,90016,1,8,,3^3,90014,1,15,,3";
}
}
