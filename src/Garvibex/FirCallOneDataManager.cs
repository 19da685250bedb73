namespace Garvibex
{
    /// <summary>
    /// The draw of the first single call.
    /// </summary>
    public class FirCallOneDataManager : LotteryDataBase<FirCallOneData>
    {
        private FirCallOneDataManager() { }

        /// <summary>
        /// Built once by the static initializer; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static FirCallOneDataManager m_Instance = new FirCallOneDataManager();

        public static FirCallOneDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
