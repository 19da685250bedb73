namespace Garvibex.Core {
	public enum PSTransition
	{
	    NullTrans,
	    ToIdle,
	    ToSwitching,
	    ToEliminating,
	    ToFalling,
	    ToRelocate,
	    ToLock
	}
}
