namespace Garvibex.Core
{
	public enum SpawnRestrictType
	{
	    NotMatch
	}
}
