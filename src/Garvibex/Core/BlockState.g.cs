namespace Garvibex.Core
{
	public enum BlockState {
	    Free,
	    Marked,
	    Falling
	}
}
