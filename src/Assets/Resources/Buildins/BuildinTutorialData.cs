/*
 * Holds two rows, LevelIndex 0 and 1, with equal StartType and TutorialType.
 */
namespace Garvibex{

public class BuildinTutorialData
{
	public string TutorialData = "Id,StartType,LevelIndex,TutorialType^170001,1,0,0^172001,1,1,0";
}
}
