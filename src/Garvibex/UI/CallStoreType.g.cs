namespace Garvibex.UI
{
	public enum	CallStoreType
	{
	    None,
	    CallStore,
	    Divnation
	}
}
