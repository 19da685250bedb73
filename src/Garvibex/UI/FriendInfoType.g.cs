namespace Garvibex.UI 
{
	public enum FriendInfoType
	{
	    Normal,
	    Del
	}
}
