namespace Garvibex.Core
{
	public static class StateId
	{
	    /// <summary>
	    /// Same value as PSState.Idle, so state ints from both sources compare equal.
	    /// </summary>
	    public const int WaitAction = (int)PSState.Idle;
	}
}
