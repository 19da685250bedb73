namespace Garvibex
{
    /// <summary>
    /// The transporters of the board: rows with the columns of PanBlockData (copied into CorePanBlock.TransporterData).
    /// </summary>
    public class TransporterDataManager : GameDataBase<PanBlockData>
    {
        private TransporterDataManager() { }

        /// <summary>
        /// The single instance is created eagerly, and the private constructor keeps it the only
        /// one.
        /// </summary>
        private static TransporterDataManager m_Instance = new TransporterDataManager();

        public static TransporterDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
