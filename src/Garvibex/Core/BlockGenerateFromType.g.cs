namespace Garvibex.Core
{
	public enum BlockGenerateFromType
	{
	    Init,
	    Spawn,
	    CharacterThrow,
	    Proper,
	    Other,
	    Count
	}
}
