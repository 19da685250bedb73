/*
 * Holds one character's saved choices: a character-table id plus a weapon item id and an equipment
 * item id, all kept in ObscuredInt fields. It resolves each id to its table record lazily.
 * ReadFromFile first resets the ids, then reads them from a JsonObject under three keys, and
 * WriteToFile adds the same three keys back. The cached records themselves are never written.
 * Data, GetWeaponData and GetEquipData look a record up again through their manager singleton when
 * the cache is missing or no longer fits the id, and the item getters fall back to the character's
 * default weapon or equipment when that id is 0. The skill, block-type and avatar helpers all get
 * the weapon or equipment through GetWeaponData and GetEquipData.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using SimpleJson;
using System;

namespace Garvibex
{
    /// <summary>
    /// ReadFromFile, WriteToFile, ClearData, SetDefaultValue and Progress are virtual. A subclass
    /// that overrides ReadFromFile still depends on the reset and the three key reads done here.
    /// </summary>
    public class GameCharacterData : IUserData
    {
        /// <summary>
        /// 数据信息
        /// </summary>
        protected CharacterData m_Data;

        /// <summary>
        /// 武器信息
        /// </summary>
        protected ItemData m_WeaponData;

        /// <summary>
        /// 装备信息
        /// </summary>
        protected ItemData m_EquipData;    
                
        /// <summary>
        /// ID
        /// </summary>
        protected ObscuredInt m_DataId = 0;

        /// <summary>
        /// 武器ID
        /// </summary>
        protected ObscuredInt m_WeaponId = 0;

        /// <summary>
        /// 装备ID
        /// </summary>
        protected ObscuredInt m_EquipId = 0;
        
        /// <summary>
        /// Looks up the character record right away. The weapon and equipment ids stay 0 until they
        /// are set, so GetWeaponData and GetEquipData return the character's default items.
        /// </summary>
        public GameCharacterData(ObscuredInt id)
        {
            m_DataId = id;
            m_Data = CharacterDataManager.Instance.GetSafeData(m_DataId);
        }

        /// <summary>
        /// Id 0 is looked up here. Because Data looks the record up again whenever the id is 0,
        /// every later Data access repeats that lookup until ReadFromFile sets a non-zero id.
        /// </summary>
        public GameCharacterData()
        {
            m_DataId = 0;
            m_Data = CharacterDataManager.Instance.GetSafeData(m_DataId);
        }

        /// <summary>
        /// Takes the ids and the cached record fields from the source as they are, so the manager
        /// lookups that the other constructors make are skipped.
        /// </summary>
        public GameCharacterData(GameCharacterData data)
        {
            m_DataId = data.DataId;
            m_EquipId = data.EquipId;
            m_WeaponId = data.WeaponId;
            m_Data = data.Data;
            m_WeaponData = data.m_WeaponData;
            m_EquipData = data.m_EquipData;
        }

        #region 数据定义

        /// <summary>
        /// JSON keys shared by ReadFromFile and WriteToFile. Renaming one makes that id in saved
        /// data read back as 0, because the reads pass 0 as their default.
        /// </summary>
        static readonly ObscuredString IDKEY = "dataid";
        static readonly ObscuredString WEAPONKEY = "weaponid";
        static readonly ObscuredString EQUIPKEY = "equipiid";

        #endregion

        /// <summary>
        /// The progress value is simply the character data id.
        /// </summary>
        public virtual int Progress
        {
            get
            {
                return m_DataId;
            }
        }

        /// <summary>
        /// 数据ID  ---> 对应Excel表CharacterDefault中的Id, 
        /// 获取CharacterDataManager中的数据 ---> Characterdefault中的acterindifier对应的Id
        /// </summary>
        public ObscuredInt DataId
        {
            get
            {
                return m_DataId;
            }
        }
        /// <summary>
        /// 武器ID   ---> 对应Excel表Weapon中的Id, 
        /// </summary>
        public ObscuredInt WeaponId
        {
            set
            {
                m_WeaponId = value;
            }
            get
            {
                return m_WeaponId;
            }
        }

        /// <summary>
        /// 装备ID   ---> 对应Excel表Equip中的Id, 
        /// </summary>
        public ObscuredInt EquipId
        {
            set
            {
                m_EquipId = value;
            }
            get
            {
                return m_EquipId;
            }
        }

        /// <summary>
        /// 数据 ---> 对应Characterdefault中的数据
        /// </summary>
        public CharacterData Data
        {
            get
            {
                // Looks the record up again when nothing is cached, when the id is 0, or when the
                // cached record's own Id is 0. A cached record with Id 0 is therefore never
                // reused, and the lookup repeats on every access.
                if (m_Data == null || m_DataId == 0 || (m_Data != null && m_Data.Id == 0))
                {
                    m_Data = CharacterDataManager.Instance.GetSafeData(m_DataId);
                }
                return m_Data;
            }
        }

        public virtual bool ReadFromFile(JsonObject data)
        {
            // The reset comes first, so a key that is missing from the JSON leaves that id at 0
            // rather than at its old value. Cached weapon and equipment records are not cleared
            // here; their getters replace them once their Id no longer matches.
            ClearData();
            JsonUtility.TryGetInt(data, IDKEY, out m_DataId, 0);
            JsonUtility.TryGetInt(data, WEAPONKEY, out m_WeaponId, 0);
            JsonUtility.TryGetInt(data, EQUIPKEY, out m_EquipId, 0);
            // The result is always true, whatever the JSON holds.
            return true;
        }

        public virtual void WriteToFile(JsonObject data)
        {
            // Ids are written as plain ints under the same keys that ReadFromFile reads.
            data.Add(IDKEY, (int)m_DataId);
            data.Add(WEAPONKEY, (int)m_WeaponId);
            data.Add(EQUIPKEY, (int)m_EquipId);
        }

        public virtual void ClearData()
        {
            // Only the ids are reset; the cached records stay until the getters notice the
            // mismatch.
            m_DataId = 0;
            m_WeaponId = 0;
            m_EquipId = 0;
        }
        public virtual void SetDefaultValue()
        {

        }
        /// <summary>
        /// 获取武器BolckType，先从武器数据取，再从脚色数据取
        /// </summary>
        /// <returns></returns>
        public BlockType GetWeaponBlockType()
        {
            // The weapon effect's block type takes priority. The character record's BlockType is
            // used when no weapon resolves, when the item is not of type Weapon, or when the
            // effect reports None. For example, with a weapon whose effect gives None, the
            // character's own value is returned.
            BlockType blockType = BlockType.None;

            ItemData weaponData = GetWeaponData();
            if (weaponData != null && weaponData.ItemType == ItemType.Weapon)
            {
                blockType = weaponData.GetWeaponEffect().BlockType;
            }
            if (blockType == BlockType.None)
            {
                blockType = Data.BlockType;
            }
            return blockType;
        }

        /// <summary>
        /// 获取武器技能ID 
        /// </summary>
        /// <returns></returns>
        public virtual int GetWeaponSkillId()
        {
            // Returns 0 when no weapon resolves; the other single-id getters below follow the same
            // rule.
            int skillId = 0;

            ItemData weaponData = GetWeaponData();
            if (weaponData != null)
            {
                skillId = weaponData.GetWeaponEffect().MatchSkillId;
            }
            return skillId;
        }

        /// <summary>
        /// 获取武器特殊技能ID 
        /// </summary>
        /// <returns></returns>
        public int GetWeaponAtkSkillId()
        {
            int skillId = 0;

            ItemData weaponData = GetWeaponData();
            if (weaponData != null)
            {
                skillId = weaponData.GetWeaponEffect().MatchSkillAtkId;
            }
            return skillId;
        }

        /// <summary>
        /// 获取武器特殊技能ID 
        /// </summary>
        /// <returns></returns>
        public int GetWeaponPassiveSkillId()
        {
            int skillId = 0;

            ItemData weaponData = GetWeaponData();
            if (weaponData != null)
            {
                skillId = weaponData.GetWeaponEffect().PassiveSkillId;
            }
            return skillId;
        }

        /// <summary>
        /// 获取武器技能ID 
        /// </summary>
        /// <returns></returns>
        public int GetWeaponSkillOrAtkSkillId()
        {
            int skillId = 0;

            ItemData weaponData = GetWeaponData();
            if (weaponData != null)
            {
                var weaponEffect = weaponData.GetWeaponEffect();
                if (weaponEffect != null)
                {
                    // The first non-zero id wins, checked in order: MatchSkillId, then
                    // PassiveSkillId, then MatchSkillAtkId. For example, 0, 12, 7 gives 12. The
                    // result is 0 when the weapon or its effect is missing, or when all three ids
                    // are 0.
                    if (weaponEffect.MatchSkillId != 0)
                    {
                        skillId = weaponEffect.MatchSkillId;
                    }
                    else if (weaponEffect.PassiveSkillId != 0)
                    {
                        skillId = weaponEffect.PassiveSkillId;
                    }
                    else if (weaponEffect.MatchSkillAtkId != 0)
                    {
                        skillId = weaponEffect.MatchSkillAtkId;
                    }
                }

            }
            return skillId;
        }

        /// <summary>
        /// 获取武器数据
        /// </summary>
        /// <returns></returns>
        public ItemData GetWeaponData()
        {
            ItemData data = null;
            // There are three cases. If the cache already holds a record for a non-zero
            // m_WeaponId, it is returned without a lookup. A non-zero id is looked up and kept
            // only if the item is a Weapon; otherwise null is returned and the old cache is left
            // alone. Id 0 loads the character's DefaultWeapon with no type check. Since that
            // record's Id never equals 0, the default is looked up again on every call.
            if (m_WeaponData != null && m_WeaponData.Id == m_WeaponId && m_WeaponData.Id != 0)
            {
                data = m_WeaponData;
            }
            else if (m_WeaponId != 0)
            {
                ItemData item = ItemDataManager.Instance.GetData(m_WeaponId);
                if (item != null && item.ItemType == ItemType.Weapon)
                {
                    m_WeaponData = item;
                    data = m_WeaponData;
                }
            }
            else
            {
                m_WeaponData = ItemDataManager.Instance.GetData(Data.DefaultWeapon);
                data = m_WeaponData;
            }
            return data;
        }

        public ItemData GetEquipData()
        {
            ItemData data = null;
            // Same three cases as GetWeaponData, for equipment: the item must be of type
            // Equipment, and id 0 falls back to the character's DefaultEquip, which is looked up
            // on every call.
            if (m_EquipData != null && m_EquipData.Id == m_EquipId && m_EquipData.Id != 0)
            {
                data = m_EquipData;
            }
            else if (m_EquipId != 0)
            {
                ItemData item = ItemDataManager.Instance.GetData(m_EquipId);
                if (item != null && item.ItemType == ItemType.Equipment)
                {
                    m_EquipData = item;
                    data = m_EquipData;
                }
            }
            else
            {
                m_EquipData = ItemDataManager.Instance.GetData(Data.DefaultEquip);
                data = m_EquipData;
            }
            return data;
        }

        /// <summary>
        /// Animator模型对应的武器装备通道 List[武器通道,武器ID,装备通道,装备ID]
        /// </summary>
        public List<int> EquipmentInfo()
        {
            // Weapon entries come first, then equipment entries, each from EquipAvatarId keyed by
            // the character id. A reader that expects fixed positions in the list depends on how
            // many values each call returns. The list is empty when neither item resolves.
            List<int> list = new List<int>();
            ItemData weaponData = GetWeaponData();
            if (weaponData != null)
            {
                list.AddRange(weaponData.EquipAvatarId(m_DataId));
            }
            ItemData equipData = GetEquipData();
            if (equipData != null)
            {
                list.AddRange(equipData.EquipAvatarId(m_DataId));
            }
            return list;
        }
    }

}
