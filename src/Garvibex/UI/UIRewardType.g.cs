namespace Garvibex.UI
{
	public enum UIRewardType
	{
	    None,
	    CanReward,
	    InProgress,
	    Complete,
	    Normal,
	    Gray,
	    BlueTitle,
	    PurpleTitle,
	    SelfRankList,
	    OtherRankList
	}
}
