namespace Garvibex.UI
{
	public enum GameEndType {
	    Success,
	    Fail
	}
}
