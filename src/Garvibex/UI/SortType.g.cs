namespace Garvibex.UI
{
	public enum SortType
	{
	    None,
	    All,
	    Red,
	    White,
	    Green,
	    Black,
	    Blue,
	    Yellow,
	    Mozu,
	    Count,
	    Attack = All,
	    Max = Count
	}
}
