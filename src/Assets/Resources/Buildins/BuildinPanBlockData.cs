namespace Garvibex{

public class BuildinPanBlockData
{
	public string PanBlockData = "id,description,name,Score,TargetScore,CanUseFan,CanPlaceBlock,EliminateTag,fx,ElimSound";
}
}
