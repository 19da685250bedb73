/*
 * Holds six rows grouped by PlotIndex: three for 170001, two for 172001 and one for 179002.
 * PlotFace is empty in all of them, and PlotStringId runs from 187901 to 187906.
 */
namespace Garvibex{

public class BuildinTutorialPlotData
{
	public string TutorialPlotData = "Id,PlotIndex,PlotImage,PlotFace,PlotName,PlotStringId^1,170001,Profile_60003,,188003,187901^2,170001,Profile_60003,,188003,187902^3,170001,Profile_60003,,188003,187903^4,172001,Profile_60001,,188001,187904^5,172001,Profile_60001,,188001,187905^6,179002,Profile_60003,,188003,187906";
}
}
