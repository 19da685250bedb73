namespace Garvibex.UI
{
	public enum SignType
	{
	    None,
	    First,  //签到双倍
	    Second,//签到双倍
	    Third,//签到双倍
	    Total,//累计签到
	    SevenDay,//7日登录
	    SpeLogin//周常活动
	}
}
