namespace PelviRio.UI
{
	public interface IDragItem
	{
	    void InitItem(IDragItemData data);
	    void InitItem(IDragItemData data, string targetIconName);

	}

}
