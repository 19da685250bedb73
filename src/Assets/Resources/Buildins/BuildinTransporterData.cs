/*
 * Holds only a header, the same ten column names as PanBlockData's, and no rows.
 */
namespace Garvibex{

public class BuildinTransporterData
{
	public string TransporterData = "id,description,name,Score,TargetScore,CanUseFan,CanPlaceBlock,EliminateTag,fx,ElimSound";
}
}
