namespace Garvibex.UI
{
	/// <summary>
	///储存UIShop中货币类型 
	/// </summary>
	public enum CurrencyType
	{
	    None = -1,
	    Hide = 0,
	    ShowAll,
	    ShowCashAndCoin
	}
}
