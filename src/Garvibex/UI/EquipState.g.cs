namespace Garvibex.UI
{
	public enum EquipState
	{
	    None,
	    Equipped,
	    UnEquipped,
	    CanCompound,
	    CanCollect,
	    Had,
	    Today
	}
}
