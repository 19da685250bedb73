namespace Garvibex.UI
{
	public enum QuickGainType
	{

	    None = 0,
	    Level,
	    CallStore,
	    Divination
	}
}
