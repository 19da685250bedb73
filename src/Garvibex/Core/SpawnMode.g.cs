namespace Garvibex.Core
{
	public enum SpawnMode
	{
	    Normal,
	    LastBonus,
	    Count
	}
}
