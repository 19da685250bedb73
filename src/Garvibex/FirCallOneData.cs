namespace Garvibex
{
    /// <summary>
    /// A row of the FirCallOneData table, the draw of the first single call: the columns of LotteryDrawData (id,item_id,count,levelneed"percent|...).
    /// </summary>
    public class FirCallOneData : LotteryDrawData
    {
        /// <summary>
        /// Rows add no columns of their own; every field comes from LotteryDrawData.
        /// </summary>
        public FirCallOneData() { }
    }
}
