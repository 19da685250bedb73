namespace Garvibex.Core
{
	public enum SwitchStage
	{
	    None,
	    Switching,
	    Reversing
	}
}
