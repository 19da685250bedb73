namespace Garvibex
{
    /// <summary>
    /// A row of the DivinationData table, the draw of the divination: the columns of LotteryDrawData (id,item_id,count,levelneed"percent|...).
    /// </summary>
    public class DivinationData : LotteryDrawData
    {
        /// <summary>
        /// Adds no fields or behaviour of its own to LotteryDrawData.
        /// </summary>
        public DivinationData() { }
    }
}
