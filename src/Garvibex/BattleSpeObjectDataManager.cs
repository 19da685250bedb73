/*
 * Singleton table of BattleSpeObjectData rows; the private constructor leaves Instance as the only
 * access.
 */
using UnityEngine;



namespace Garvibex
{
    /// <summary>
    /// BattleSpeObject数据管理
    /// </summary>
    public class BattleSpeObjectDataManager : GameDataBase<BattleSpeObjectData>
    {
        private BattleSpeObjectDataManager() { }

        private static BattleSpeObjectDataManager m_Instance = new BattleSpeObjectDataManager();
        public static BattleSpeObjectDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
