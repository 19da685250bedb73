/*
 * Holds one row of the level table. ParseCSV reads the columns in a fixed order into private
 * fields, and read-only properties expose them. Two values are looked up in other tables.
 * WantedEnemyList turns the stored wanted ids into WantedData on first access and caches the
 * result; ParseCSV resets that cache. WeekBattle asks WeekBattleDataManager on every access, using
 * the level id. GetWantedCanPlayEnemyCount counts the unlocked leading part of the wanted list.
 */
using System.Collections.Generic;
using Garvibex.Core;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// A level.
    /// Columns: id,LevelType,LevelPool,LevelScene,LevelLand,LevelPanID,LevelCost,LimitType,LimitValue,ColorCount,Star1Score,Star2Score,Star3Score,Enemy,NeedKillEnemy,EnergyDamage,CollectTarget,WantedEnemyList,ActiveId,CashCount,MaxMoleCount,RageConst,AvoidCoords,LevelIcon,LevelDes,TargetText,LevelStrategy
    /// CollectTarget: CollectType"count|... (CollectType 0 = a random color of the battle); WantedEnemyList: WantedData ids separated by '|';
    /// ActiveId: the week-battle ids the level belongs to; RageConst: rage costs separated by '|'; AvoidCoords: x"y|... cells the skills avoid.
    /// LevelPool is the high-level pool or the wanted index; LevelPanID the LevelPanData id.
    /// </summary>
    public class LevelData : CSVData
    {
        private LevelType m_LevelType;
        private int m_LevelPool;
        private LevelScene m_LevelScene;
        private string m_LevelLand;
        private int m_LevelPanID;
        private int m_LevelCost;
        private LimitType m_LimitType;
        private int m_LimitValue;
        private int m_ColorCount;
        private int m_Star1Score;
        private int m_Star2Score;
        private int m_Star3Score;
        private int m_Enemy;
        private bool m_NeedKillEnemy;
        private int m_EnergyDamage;
        private List<CollectData> m_CollectTarget;
        /// <summary>
        /// Raw ids from the WantedEnemyList column; the WantedEnemyList property resolves them to
        /// WantedData.
        /// </summary>
        private List<int> m_WantedEnemyIds;
        private List<int> m_ActiveId;
        private int m_CashCount;
        private int m_MaxMoleCount;
        private List<int> m_RageConst;
        private List<CoordinateData> m_AvoidCoords;
        private string m_LevelIcon;
        private string m_LevelDes;
        private string m_TargetText;
        private string m_LevelStrategy;
        /// <summary>
        /// Cache for WantedEnemyList. Null means the list is not built yet.
        /// </summary>
        private List<WantedData> m_WantedEnemyList;

        /// <summary>
        /// Lists and strings start empty rather than null, so an unparsed row returns empty values
        /// from its properties. Numbers, flags and enums keep their defaults of zero and false.
        /// </summary>
        public LevelData()
        {
            m_LevelLand = string.Empty;
            m_CollectTarget = new List<CollectData>();
            m_WantedEnemyIds = new List<int>();
            m_ActiveId = new List<int>();
            m_RageConst = new List<int>();
            m_AvoidCoords = new List<CoordinateData>();
            m_LevelIcon = string.Empty;
            m_LevelDes = string.Empty;
            m_TargetText = string.Empty;
            m_LevelStrategy = string.Empty;
        }

        public LevelType LevelType
        {
            get { return m_LevelType; }
        }

        public int LevelPool
        {
            get { return m_LevelPool; }
        }

        public LevelScene LevelScene
        {
            get { return m_LevelScene; }
        }

        public string LevelLand
        {
            get { return m_LevelLand; }
        }

        public int LevelPanID
        {
            get { return m_LevelPanID; }
        }

        public int LevelCost
        {
            get { return m_LevelCost; }
        }

        public LimitType LimitType
        {
            get { return m_LimitType; }
        }

        public int LimitValue
        {
            get { return m_LimitValue; }
        }

        public int ColorCount
        {
            get { return m_ColorCount; }
        }

        public int Star1Score
        {
            get { return m_Star1Score; }
        }

        public int Star2Score
        {
            get { return m_Star2Score; }
        }

        public int Star3Score
        {
            get { return m_Star3Score; }
        }

        public int Enemy
        {
            get { return m_Enemy; }
        }

        public bool NeedKillEnemy
        {
            get { return m_NeedKillEnemy; }
        }

        public int EnergyDamage
        {
            get { return m_EnergyDamage; }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so a caller that changes it changes this
        /// row. The same holds for ActiveId, RageConst and AvoidCoords.
        /// </summary>
        public List<CollectData> CollectTarget
        {
            get { return m_CollectTarget; }
        }

        public List<int> ActiveId
        {
            get { return m_ActiveId; }
        }

        public int CashCount
        {
            get { return m_CashCount; }
        }

        public int MaxMoleCount
        {
            get { return m_MaxMoleCount; }
        }

        public List<int> RageConst
        {
            get { return m_RageConst; }
        }

        public List<CoordinateData> AvoidCoords
        {
            get { return m_AvoidCoords; }
        }

        public string LevelIcon
        {
            get { return m_LevelIcon; }
        }

        public string LevelDes
        {
            get { return m_LevelDes; }
        }

        public string TargetText
        {
            get { return m_TargetText; }
        }

        public string LevelStrategy
        {
            get { return m_LevelStrategy; }
        }

        /// <summary>
        /// The wanted enemies of a wanted level, in order (read from WantedDataManager on first use).
        /// </summary>
        public List<WantedData> WantedEnemyList
        {
            // The list is built once. Ids are looked up in column order, and an id with no
            // WantedData is logged and left out. For example, ids 3|9|4 with 9 missing give [3,
            // 4], so list positions may not match column positions. Later calls return the same
            // list.
            get
            {
                if (m_WantedEnemyList == null)
                {
                    m_WantedEnemyList = new List<WantedData>();
                    for (int i = 0; i < m_WantedEnemyIds.Count; i++)
                    {
                        WantedData data = WantedDataManager.Instance.GetData(m_WantedEnemyIds[i]);
                        if (data != null)
                        {
                            m_WantedEnemyList.Add(data);
                        }
                        else
                        {
                            GameDebug.LogError(string.Format("LevelData {0}: no WantedData {1}", m_Id, m_WantedEnemyIds[i]));
                        }
                    }
                }
                return m_WantedEnemyList;
            }
        }

        /// <summary>
        /// The week battle of a week-battle level (a blank one if the level has none).
        /// </summary>
        public WeekBattleData WeekBattle
        {
            // This lookup is not cached, and it is keyed by the level id.
            get { return WeekBattleDataManager.Instance.GetWeekBattle(m_Id); }
        }

        /// <summary>
        /// How many wanted enemies the player can fight now: those of the list up to the first still locked by the player's level.
        /// </summary>
        public int GetWantedCanPlayEnemyCount()
        {
            // Counting stops at the first locked enemy, so later unlocked ones are not counted.
            // For example, lock states [no, yes, no] give 1. An empty list gives 0.
            int count = 0;
            List<WantedData> list = WantedEnemyList;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].IsEnemyLock())
                {
                    break;
                }
                count++;
            }
            return count;
        }

        /// <summary>
        /// Columns are read strictly in order, so adding or moving a column needs the reads here
        /// changed in the same order. The method always returns true.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_LevelType = (LevelType)CSV.GetInt;
            m_LevelPool = CSV.GetInt;
            m_LevelScene = (LevelScene)CSV.GetInt;
            m_LevelLand = CSV.GetString;
            m_LevelPanID = CSV.GetInt;
            m_LevelCost = CSV.GetInt;
            m_LimitType = (LimitType)CSV.GetInt;
            m_LimitValue = CSV.GetInt;
            m_ColorCount = CSV.GetInt;
            m_Star1Score = CSV.GetInt;
            m_Star2Score = CSV.GetInt;
            m_Star3Score = CSV.GetInt;
            m_Enemy = CSV.GetInt;
            m_NeedKillEnemy = CSV.GetBool;
            m_EnergyDamage = CSV.GetInt;
            m_CollectTarget = CSV.GetListT<CollectData>();
            m_WantedEnemyIds = CSV.GetIntList;
            m_ActiveId = CSV.GetIntList;
            m_CashCount = CSV.GetInt;
            m_MaxMoleCount = CSV.GetInt;
            m_RageConst = CSV.GetIntList;
            m_AvoidCoords = CSV.GetListT<CoordinateData>();
            m_LevelIcon = CSV.GetString;
            m_LevelDes = CSV.GetString;
            m_TargetText = CSV.GetString;
            m_LevelStrategy = CSV.GetString;
            // Reset so WantedEnemyList is rebuilt from the ids just read, instead of keeping a
            // list from an earlier parse.
            m_WantedEnemyList = null;
            return true;
        }
    }
}
