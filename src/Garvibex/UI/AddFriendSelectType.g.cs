namespace Garvibex.UI
{
	public enum AddFriendSelectType
	{
	    None,
	    Recommend,
	    InputUDID
	}
}
