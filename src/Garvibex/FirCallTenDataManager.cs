namespace Garvibex
{
    /// <summary>
    /// The draw of the sure slot of the first ten-call.
    /// </summary>
    public class FirCallTenDataManager : LotteryDataBase<FirCallTenData>
    {
        private FirCallTenDataManager() { }

        /// <summary>
        /// Built once by the static initializer; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static FirCallTenDataManager m_Instance = new FirCallTenDataManager();

        public static FirCallTenDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
