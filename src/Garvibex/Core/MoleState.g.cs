namespace Garvibex.Core
{
	public enum MoleState {
	    None,
	    MoleNormal_Idle,
	    MoleNormal_Appear,
	    MoleNormal_Eat,
	    MoleNormal_Dizzy,
	    MoleNormal_Dead
	}
}
