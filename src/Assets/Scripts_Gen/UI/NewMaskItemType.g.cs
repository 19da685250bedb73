namespace Garvibex.UI
{
	public enum NewMaskItemType
	{
	    Sign,
	    Multi
	}
}
