/*
 * Holds only a header of two column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinBlockObstacleData
{
	public string BlockObstacleData = "id,description";
}
}
