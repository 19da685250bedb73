/*
 * Singleton table of CoreEliminateData rows; the private constructor leaves the static Instance as
 * the only object.
 */
namespace Garvibex
{
    public class EliminateDataManager : GameDataBase<CoreEliminateData>
    {
        private EliminateDataManager() { }

        private static EliminateDataManager m_Instance = new EliminateDataManager();

        public static EliminateDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
