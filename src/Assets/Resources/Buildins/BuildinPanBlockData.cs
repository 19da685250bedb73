/*
 * Holds one row; its last cell, ElimSound, is empty, so the row ends with a comma.
 */
namespace Garvibex{

public class BuildinPanBlockData
{
	public string PanBlockData = "id,description,name,Score,TargetScore,CanUseFan,CanPlaceBlock,EliminateTag,fx,ElimSound^160001,Normal,PanBlock_Normal,0,0,1,1,0,0,";
}
}
