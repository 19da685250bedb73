namespace Garvibex{

public class BuildinTutorialPlotData
{
	public string TutorialPlotData = "Id,PlotIndex,PlotImage,PlotFace,PlotName,PlotStringId^1,170001,Profile_60003,,188003,187901^2,170001,Profile_60003,,188003,187902^3,170001,Profile_60003,,188003,187903";
}
}
