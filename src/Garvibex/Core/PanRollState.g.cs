namespace Garvibex.Core
{
	public enum PanRollState
	{
	    Pan,
	    Block,
	    Idle,
	    Rolled = Pan
	}
}
