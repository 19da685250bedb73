/*
 * Singleton table of CoreExplodeData rows; the private constructor makes Instance the only object.
 */
namespace Garvibex
{
    public class ExplodeDataManager : GameDataBase<CoreExplodeData>
    {
        private ExplodeDataManager() { }

        private static ExplodeDataManager m_Instance = new ExplodeDataManager();

        public static ExplodeDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
