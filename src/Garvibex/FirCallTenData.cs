namespace Garvibex
{
    /// <summary>
    /// A row of the FirCallTenData table, the draw of the sure slot of the first ten-call: the columns of LotteryDrawData (id,item_id,count,levelneed"percent|...).
    /// </summary>
    public class FirCallTenData : LotteryDrawData
    {
        /// <summary>
        /// Rows add no columns of their own; every field comes from LotteryDrawData.
        /// </summary>
        public FirCallTenData() { }
    }
}
