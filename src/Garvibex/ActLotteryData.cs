namespace Garvibex
{
    /// <summary>
    /// A row of the ActLotteryData table, the draw of the call store during a discount: the columns of LotteryDrawData (id,item_id,count,levelneed"percent|...).
    /// </summary>
    public class ActLotteryData : LotteryDrawData
    {
        public ActLotteryData() { }
    }
}
