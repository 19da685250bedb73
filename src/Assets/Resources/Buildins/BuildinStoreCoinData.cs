/*
 * Holds two rows whose Count, Price and ProductName match those of IAPData's first two rows; all
 * four gift cells are 0 in both.
 */
namespace Garvibex{

public class BuildinStoreCoinData
{
	public string StoreCoinData = "Id,Icon,Count,Price,ProductName,FirstGiftType,FirstGift,NormalGiftType,NormalGift^1,icon_Coin,1000,6,garvibex_coin_1000,0,0,0,0^2,icon_Coin,6000,30,garvibex_coin_6000,0,0,0,0";
}
}
