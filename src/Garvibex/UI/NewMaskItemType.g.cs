namespace Garvibex.UI
{
	public enum NewMaskItemType
	{
	    Sign,
	    Multi,
	    UI_Only = Sign
	}
}
