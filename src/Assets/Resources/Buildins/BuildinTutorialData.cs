namespace Garvibex{

public class BuildinTutorialData
{
	public string TutorialData = "Id,StartType,LevelIndex,TutorialType";
}
}
