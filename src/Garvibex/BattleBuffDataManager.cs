/*
 * Singleton table of BattleBuffData rows, reached through Instance.
 */
using UnityEngine;



namespace Garvibex
{
    /// <summary>
    /// BUFF数据管理
    /// </summary>
    public class BattleBuffDataManager : GameDataBase<BattleBuffData>
    {
        private BattleBuffDataManager() { }

        private static BattleBuffDataManager m_Instance = new BattleBuffDataManager();
        public static BattleBuffDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
