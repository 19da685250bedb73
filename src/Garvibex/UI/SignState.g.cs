namespace Garvibex.UI
{
	public enum SignState
	{
	    None,
	    CanGet,
	    HadGet,
	    Pass
	}
}
