namespace Garvibex
{
    /// <summary>
    /// A row of the SpeLotteryData table, the draw of the call store's special draw (every 15th call, the sure slot of ten): the columns of LotteryDrawData (id,item_id,count,levelneed"percent|...).
    /// </summary>
    public class SpeLotteryData : LotteryDrawData
    {
        /// <summary>
        /// Adds nothing to LotteryDrawData; only its type keeps this table's rows apart.
        /// </summary>
        public SpeLotteryData() { }
    }
}
