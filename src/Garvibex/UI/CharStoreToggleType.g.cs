namespace Garvibex.UI
{
	public enum CharStoreToggleType
	{
	    None,
	    CharInfo,
	    PreView
	}
}
