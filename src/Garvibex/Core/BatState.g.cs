namespace Garvibex.Core
{
	public enum BatState {
	    None,
	    Bat_Idle,
	    Bat_Move,
	    Bat_Angry,
	    Bat_FlyAway
	}
}
