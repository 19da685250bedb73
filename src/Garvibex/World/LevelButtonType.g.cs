namespace Garvibex.World
{
	public enum LevelButtonType
	{
	    None = 0 ,
	    LevelButton = 1,
	    StartPortal = 2,
	    EndPortal = 3
	}
}
