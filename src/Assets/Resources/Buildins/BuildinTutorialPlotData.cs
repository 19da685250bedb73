namespace Garvibex{

public class BuildinTutorialPlotData
{
	public string TutorialPlotData = "Id,PlotIndex,PlotImage,PlotFace,PlotName,PlotStringId";
}
}
