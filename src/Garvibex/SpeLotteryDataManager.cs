namespace Garvibex
{
    /// <summary>
    /// The draw of the call store's special draw (every 15th call, the sure slot of ten).
    /// </summary>
    public class SpeLotteryDataManager : LotteryDataBase<SpeLotteryData>
    {
        /// <summary>
        /// The constructor is private and the instance is created when the class is first used, so
        /// Instance is the only manager.
        /// </summary>
        private SpeLotteryDataManager() { }

        private static SpeLotteryDataManager m_Instance = new SpeLotteryDataManager();

        public static SpeLotteryDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
