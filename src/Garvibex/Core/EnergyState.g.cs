namespace Garvibex.Core
{
	public enum EnergyState {
	    None,
	    Idle,
	    Active
	}
}
