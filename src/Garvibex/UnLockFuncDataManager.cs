/*
 * Singleton table of feature unlock rules, searched by UnLockFuncType. For each type, the first
 * row in m_DataList order is the one used.
 */
namespace Garvibex
{
    public class UnLockFuncDataManager : GameDataBase<UnLockFuncData>
    {
        private UnLockFuncDataManager() { }
        private static UnLockFuncDataManager m_Instance = new UnLockFuncDataManager();

        public int FuncUnLockNeedLevel(UnLockFuncType type)
        {
            int needLevelIndex = 0;
            return needLevelIndex;
        }

        public bool IsFuncUnLock(UnLockFuncType type)
        {
            // Starts as unlocked, so a type with no row is treated as unlocked.
            bool isUnLock = true;
            foreach (var pair in m_DataList)
            {
                UnLockFuncData data = (UnLockFuncData)pair.Value;
                if (data.UnLockFuncType == type)
                {
                    // The feature stays locked while the current level index is below the
                    // requirement. With NeedLevelIndex 5, level 4 gives false and level 5 gives
                    // true.
                    if (UserDataManager.Instance.UserLevelData.CurrentLevelIndex < data.NeedLevelIndex)
                    {
                        isUnLock = false;
                    }
                    break;
                }
            }
            return isUnLock;
        }

        public UnLockFuncData FindDataByType(UnLockFuncType type)
        {
            // Stays null when no row has this type.
            UnLockFuncData back_data = null;
            foreach (var pair in m_DataList)
            {
                UnLockFuncData data = (UnLockFuncData)pair.Value;
                if (data.UnLockFuncType == type)
                {
                    back_data = data;
                    break;
                }
            }
            return back_data;
        }

        public static UnLockFuncDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
