namespace PelviRio.UI
{
    /// <summary>
    /// Marks the data that a grid hands to one of its drag items (IDragItem.InitItem).
    /// </summary>
    public interface IDragItemData
    {
    }
}
