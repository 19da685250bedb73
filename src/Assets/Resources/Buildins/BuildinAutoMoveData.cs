/*
 * Holds only a header of four column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinAutoMoveData
{
	public string AutoMoveData = "Id,Description,AutoMoveType,MovePattern";
}
}
