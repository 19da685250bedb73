/*
 * Singleton holder for the level unlock table. All lookups come from the GameDataBase base class.
 */
namespace Garvibex
{
    public class UnLockLevelDataManager : GameDataBase<UnLockLevelData>
    {
        private UnLockLevelDataManager() { }
        private static UnLockLevelDataManager m_Instance = new UnLockLevelDataManager();

        public static UnLockLevelDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
