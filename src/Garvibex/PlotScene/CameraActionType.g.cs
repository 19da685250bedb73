namespace Garvibex.PlotScene
{
	public enum CameraActionType
	{
	    None,
	    Move,
	    LookAtPlayer
	}
}
