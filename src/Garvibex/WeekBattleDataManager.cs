/*
 * Singleton that finds the weekly battle row for a level id, indexing the loaded rows by Levelid
 * on first use.
 */
using System.Collections.Generic;
namespace Garvibex
{
    public class WeekBattleDataManager : GameDataBase<WeekBattleData>
    {
        /// <summary>
        /// <LevelId,WeekBattleData
        /// </summary>
        private Dictionary<int, WeekBattleData> m_WeekBattles = new Dictionary<int, WeekBattleData>();

        private WeekBattleDataManager()
        {
        }

        private static WeekBattleDataManager m_Instance = new WeekBattleDataManager();
        public static WeekBattleDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

        public WeekBattleData GetWeekBattle(int levelid)
        {
            // Built once, when the index is empty. If two rows share a Levelid, the later one
            // replaces the earlier through the indexer instead of throwing.
            if (m_WeekBattles.Count == 0)
            {
                foreach (WeekBattleData weekbattle in m_DataList.Values)
                {
                    m_WeekBattles[weekbattle.Levelid] = weekbattle;
                }
            }
            if (m_WeekBattles.ContainsKey(levelid))
            {
                return m_WeekBattles[levelid];
            }
            // Never returns null. An unknown level gives a new empty row with Levelid 0 and null
            // lists.
            return new WeekBattleData();
        }
    }
}
