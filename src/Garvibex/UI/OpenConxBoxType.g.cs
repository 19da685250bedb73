namespace Garvibex.UI
{
	public enum OpenConxBoxType
	{
	    Default,
	    StoreCash,
	    StoreItem,
	    StoreGift,
	    BattleItem,
	    AddMove,
	    BuyBattleTime,
	    CompoundItem    
	}
}
