namespace Garvibex{

public class BuildinStoreCoinData
{
	public string StoreCoinData = "Id,Icon,Count,Price,ProductName,FirstGiftType,FirstGift,NormalGiftType,NormalGift";
}
}
