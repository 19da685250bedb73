namespace Garvibex.UI
{
	public enum EnemyKillType
	{
	    None,
	    Alive,
	    Dead
	}
}
