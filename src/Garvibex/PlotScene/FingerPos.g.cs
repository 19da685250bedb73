namespace Garvibex.PlotScene
{
	public enum FingerPos
	{
	    Left,
	    Right
	}
}
