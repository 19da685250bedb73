namespace Garvibex.UI
{
	public enum	CheckCDKEYCode
	{
	    Fail,
	    Success,
	    ServerError,
	    LinkServerError
	}
}
