/*
 * Holds two rows; SceneLevel is a range such as 1-15, and StartLevel is its first value.
 */
namespace Garvibex{

public class BuildinLevelSceneData
{
	public string LevelSceneData = "id,SceneNameId,SceneLevel,StartLevel^1,187801,1-15,1^2,187802,16-30,16";
}
}
