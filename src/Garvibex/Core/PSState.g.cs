namespace Garvibex.Core
{
	public enum PSState {
	    NullTrans,
	    Idle,
	    Switching,
	    Eliminating,
	    Falling,
	    Relocate,
	    Lock
	}
}
