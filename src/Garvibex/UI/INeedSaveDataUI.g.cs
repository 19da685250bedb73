namespace Garvibex.UI
{
	public interface INeedSaveDataUI
	{
	    void SaveUserData();
	}
}
