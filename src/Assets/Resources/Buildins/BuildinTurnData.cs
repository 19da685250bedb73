/*
 * Holds one row; TurnRange is -1 and the other numeric cells after Id are 0.
 */
namespace Garvibex{

public class BuildinTurnData
{
	public string TurnData = "id,description,LifeCD,TurnType,TurnBuff,TurnRange,TurnRangeArg1^1,无,0,0,0,-1,0";
}
}
