namespace Garvibex
{
    /// <summary>
    /// A row of the ActSpeLotteryData table, the draw of the special draw during a discount: the columns of LotteryDrawData (id,item_id,count,levelneed"percent|...).
    /// </summary>
    public class ActSpeLotteryData : LotteryDrawData
    {
        public ActSpeLotteryData() { }
    }
}
