/*
 * Singleton that decides whether a plant position is unlocked by comparing the player's current
 * level index with the unlock level in the row whose id is that position.
 */
namespace Garvibex
{
    public class WorldTreeUnLockDataManager : GameDataBase<WorldTreeUnLockData>
    {
        private WorldTreeUnLockDataManager()
        {
        }

        private static WorldTreeUnLockDataManager m_Instance = new WorldTreeUnLockDataManager();

        public static WorldTreeUnLockDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// A missing row counts as locked. With CurrentLevelIndex 5, an UnLockLevel of 5 unlocks
        /// the position because the test is &gt;=, while 6 keeps it locked.
        /// </summary>
        public bool IsPlantPosUnLock(int index)
        {
            bool isUnLock = false;
            WorldTreeUnLockData unLockData = GetData(index);
            if (unLockData != null && UserDataManager.Instance.UserLevelData.CurrentLevelIndex >= unLockData.UnLockLevel)
            {
                isUnLock = true;
            }
            return isUnLock;
        }

        /// <summary>
        /// Gives 0 when no row exists for the index, so a 0 cannot tell a missing row apart from
        /// one whose unlock level is 0.
        /// </summary>
        public int GetPlantPosUnLockLevel(int index)
        {
            int unLockLevel = 0;
            WorldTreeUnLockData unLockData = GetData(index);
            if (unLockData != null)
            {
                unLockLevel = unLockData.UnLockLevel;
            }
            return unLockLevel;
        }
    }
}
