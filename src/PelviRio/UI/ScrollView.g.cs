namespace PelviRio.UI
{
	public enum ScrollViewType
	{
	    Horizontal,
	    Vertical
	} //! @endof ScrollViewType
}
