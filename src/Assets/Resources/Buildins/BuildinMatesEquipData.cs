/*
 * Holds only a header of four column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinMatesEquipData
{
	public string MatesEquipData = "Id,MatesUserLimit,List,Effect";
}
}
