namespace Garvibex.UI
{
	public enum RankType
	{
	    None,
	    Friend,
	    World
	}
}
