namespace Garvibex.UI
{
	public enum StoreType
	{
	    None = 0 ,
	    Cash,
	    GiftBox,
	    Item,
	    Coin
	}
}
