/*
 * Holds the PanBlockData table behind one static instance; the private constructor allows no
 * other.
 */
namespace Garvibex
{
    public class PanBlockDataManager : GameDataBase<PanBlockData>
    {
        private PanBlockDataManager() { }

        private static PanBlockDataManager m_Instance = new PanBlockDataManager();

        public static PanBlockDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
