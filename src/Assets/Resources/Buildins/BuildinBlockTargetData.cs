/*
 * Holds only a header of three column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinBlockTargetData
{
	public string BlockTargetData = "id,description,MatchIDs";
}
}
