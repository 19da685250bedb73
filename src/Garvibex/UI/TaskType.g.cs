namespace Garvibex.UI
{
	public enum TaskType
	{
	    None, //声明用的，不要配！！
	    Daily,
	    CharReward
	}
}
