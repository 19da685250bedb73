namespace CodeStage.AdvancedFPSCounter.Labels
{
	public enum LabelAnchor : byte
	{
	    UpperLeft,
	    UpperRight,
	    LowerLeft,
	    LowerRight
	}
}
