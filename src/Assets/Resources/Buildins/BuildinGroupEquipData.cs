/*
 * Holds only a header of four column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinGroupEquipData
{
	public string GroupEquipData = "Id,GroupUserLimit,LevelSceneList,EffectList";
}
}
