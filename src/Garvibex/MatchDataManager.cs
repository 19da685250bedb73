/*
 * Holds the CoreMatchData table behind one static instance; the private constructor allows no
 * other.
 */
namespace Garvibex
{
    public class MatchDataManager : GameDataBase<CoreMatchData>
    {
        private MatchDataManager() { }

        private static MatchDataManager m_Instance = new MatchDataManager();

        public static MatchDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
