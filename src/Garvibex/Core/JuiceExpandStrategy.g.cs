namespace Garvibex.Core
{
	public enum JuiceExpandStrategy
	{
	    Any,
	    Center,
	    OneByOne
	}
}
