namespace Garvibex
{
    /// <summary>
    /// The draw of the call store.
    /// </summary>
    public class LotteryDrawDataManager : LotteryDataBase<LotteryDrawData>
    {
        /// <summary>
        /// Private constructor: the eagerly created instance is the only one, reached through
        /// Instance.
        /// </summary>
        private LotteryDrawDataManager() { }

        private static LotteryDrawDataManager m_Instance = new LotteryDrawDataManager();

        public static LotteryDrawDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
