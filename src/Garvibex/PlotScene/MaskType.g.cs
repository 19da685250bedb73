namespace Garvibex.PlotScene
{
	public enum MaskType
	{
	    Normal,
	    Global,
	    Pan,
	    Introduce,
	    PanClick
	}
}
