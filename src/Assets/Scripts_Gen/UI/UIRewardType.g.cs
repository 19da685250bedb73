namespace Garvibex.UI
{
	public enum UIRewardType
	{
	    None,
	    CanReward,
	    InProgress,
	    Complete
	}
}
