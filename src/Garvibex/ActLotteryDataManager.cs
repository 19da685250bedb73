namespace Garvibex
{
    /// <summary>
    /// The draw of the call store during a discount.
    /// </summary>
    public class ActLotteryDataManager : LotteryDataBase<ActLotteryData>
    {
        private ActLotteryDataManager() { }

        private static ActLotteryDataManager m_Instance = new ActLotteryDataManager();

        public static ActLotteryDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
