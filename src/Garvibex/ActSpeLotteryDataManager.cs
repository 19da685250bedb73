namespace Garvibex
{
    /// <summary>
    /// The draw of the special draw during a discount.
    /// </summary>
    public class ActSpeLotteryDataManager : LotteryDataBase<ActSpeLotteryData>
    {
        private ActSpeLotteryDataManager() { }

        private static ActSpeLotteryDataManager m_Instance = new ActSpeLotteryDataManager();

        public static ActSpeLotteryDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
