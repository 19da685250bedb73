namespace Garvibex
{
    /// <summary>
    /// The draw of the divination.
    /// </summary>
    public class DivinationDataManager : LotteryDataBase<DivinationData>
    {
        private DivinationDataManager() { }

        private static DivinationDataManager m_Instance = new DivinationDataManager();

        public static DivinationDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
