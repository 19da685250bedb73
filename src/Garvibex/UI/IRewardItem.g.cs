namespace Garvibex.UI
{

	public interface IRewardItem
	{
	    void SetRewardType(UIRewardType type, bool force = false);
	}
}
