namespace Garvibex.UI
{
	public enum DialogeState
	{
	    Typing,
	    End,
	}
}
