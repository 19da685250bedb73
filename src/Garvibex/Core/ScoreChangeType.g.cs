namespace Garvibex.Core
{
	public enum ScoreChangeType
	{
	    Add,
	    Decrease
	}
}
