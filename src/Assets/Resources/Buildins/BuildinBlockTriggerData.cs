/*
 * Holds only a header of two column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinBlockTriggerData
{
	public string BlockTriggerData = "id,description";
}
}
