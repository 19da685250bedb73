namespace Garvibex.UI
{
	public enum PausePanelButton
	{
	    None = -1,
	    Audio,
	    Music,
	    Exit,
	    Reset,
	    Resume
	}
}
