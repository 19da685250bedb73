namespace Garvibex.PlotScene
{
	public enum DialoguePlotType
	{
	    Normal,
	    Battle,
	    Manual,
	    Common = Normal
	}
}
