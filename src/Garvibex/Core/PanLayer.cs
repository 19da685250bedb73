/*
 * Two-value enum in declared order, so Pan is 0 and Block is 1.
 */
namespace Garvibex.Core
{
	public enum PanLayer
	{
	    Pan,
	    Block
	}
}
