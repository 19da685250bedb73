namespace Garvibex.PlotScene
{
	/// <summary>
	/// 箭头位置
	/// </summary>
	public enum ArrowPos
	{
	    Left,
	    Right,
	    Top,
	    Center,
	    Bottom
	}
}
