namespace Garvibex.Core
{
	public enum CoreCommandType
	{
		Attack,
		Rebirth,
		ShiedlDestory,
		FixTarget,
		Collect,
		BlockCollect,
		EliminateInfo
	}
}
