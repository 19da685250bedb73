namespace Garvibex.UI
{
	public enum InitNormalDialogType
	{
	    None,
	    MoveIn,
	    ChangeChar,
	    ChangeDialog    // 改变同一个人物状态
	}
}
