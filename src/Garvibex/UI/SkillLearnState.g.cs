namespace Garvibex.UI
{
	public enum SkillLearnState
	{
	    None,
	    NotLearn,
	    InProgress,
	    Complete
	}
}
