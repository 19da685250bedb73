/*
 * Holds the level board table (LevelPanData rows) behind one static instance; the private
 * constructor allows no other.
 */
namespace Garvibex
{
    public class LevelPanDataManager : GameDataBase<LevelPanData>
    {
        private LevelPanDataManager() { }

        private static LevelPanDataManager m_Instance = new LevelPanDataManager();

        public static LevelPanDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
