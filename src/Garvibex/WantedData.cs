/*
 * Wanted-enemy row: the character to fight, a tip string id, FirstDrop and NormalDrop rewards, an
 * AddSec value, and the level needed to face the enemy. ParseCSV also resolves the character
 * record once. IsEnemyLock compares the level requirement with the player's progress.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// 表数据
    /// </summary>
    public class WantedData : CSVData
    {
        private int m_CharacterId;
        private CharacterData m_CharData;
        private int m_EnemyTip;
        private UserItemData m_FirstDrop;
        private UserItemData m_NormalDrop;
        private int m_AddSec;
        private int m_NeedLevel;

        public WantedData() : base() { }

        public int CharacterId
        {
            get
            {
                return m_CharacterId;
            }
        }

        public CharacterData CharData
        {
            get
            {
                return m_CharData;
            }
        }

        public string EnemyTip
        {
            get
            {
                // Resolved through the string table on each read, so the tip follows the current
                // language.
                return GameUtility.GetString(m_EnemyTip);
            }
        }

        public UserItemData FirstDrop
        {
            get
            {
                return m_FirstDrop;
            }
        }

        public UserItemData NormalDrop
        {
            get
            {
                return m_NormalDrop;
            }
        }

        public int AddSec
        {
            get
            {
                return m_AddSec;
            }
        }

        public int NeedLevel
        {
            get
            {
                return m_NeedLevel;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            this.m_CharacterId = csvutility.GetInt;
            // The lookup runs while parsing, so only character rows already loaded by
            // CharacterDataManager can be found. The result is cached in m_CharData.
            this.m_CharData = CharacterDataManager.Instance.GetSafeData(m_CharacterId);
            this.m_EnemyTip = csvutility.GetInt;
            this.m_FirstDrop = csvutility.GetT<UserItemData>();
            this.m_NormalDrop = csvutility.GetT<UserItemData>();
            this.m_AddSec = csvutility.GetInt;
            this.m_NeedLevel = csvutility.GetInt;
            return isSuccess;
        }

        public bool IsEnemyLock()
        {
            // True while the current level index is below NeedLevel. With NeedLevel 10, level 9 is
            // locked and level 10 is not.
            return UserDataManager.Instance.UserLevelData.CurrentLevelIndex < m_NeedLevel;
        }
    }
}
