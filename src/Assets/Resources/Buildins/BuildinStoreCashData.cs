namespace Garvibex{

public class BuildinStoreCashData
{
	public string StoreCashData = "Id,ItemId,Count,Price,ShowDate,CanBuyMaxCount";
}
}
