namespace Garvibex.World
{
	public enum MapCharType
	{
	    None = 0 ,
	    Run = 1,
	    StandAction = 2
	}
}
