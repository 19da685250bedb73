namespace Garvibex.Core
{
	public enum BigBlockState {
	    None,
	    BigBlock_Idle,
	    BigBlock_Eliminate,
	    BigBlock_Dead
	}
}
