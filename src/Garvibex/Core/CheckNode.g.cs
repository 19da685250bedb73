namespace Garvibex.Core
{
	public delegate bool CheckDelegate();

	public enum CheckNodeStatus
	{
	    Ready,
	    InProgress,
	    End
	}

	public delegate void PerformDelegate(CheckNode node);
}
