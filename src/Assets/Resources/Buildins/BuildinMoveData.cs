/*
 * Holds two rows; Switch and Fall are both 1 in the first and both 0 in the second.
 */
namespace Garvibex{

public class BuildinMoveData
{
	public string MoveData = "id,description,Switch,Fall^80001,可移动,1,1^80002,不可移动,0,0";
}
}
