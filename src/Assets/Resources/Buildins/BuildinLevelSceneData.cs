namespace Garvibex{

public class BuildinLevelSceneData
{
	public string LevelSceneData = "id,SceneNameId,SceneLevel,StartLevel";
}
}
