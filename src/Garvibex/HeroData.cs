/*
 * Holds a hero's learning state (progress, the block type being learned, when learning started,
 * elapsed minutes), the block types added to the hero and two reward markers, on top of the shared
 * character data. ReadFromFile and WriteToFile move these values to and from a JsonObject under
 * the fixed keys declared below. AllBlockType is a derived list with no key of its own:
 * ReadFromFile rebuilds it from the added block types plus the in-progress block, and the
 * InProgressLearnBlock setter appends to it.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    public class HeroData : GameCharacterData, IUserData
    {
        private static readonly ObscuredString LEARNPROGRESSKEY = "learnprogress";
        private static readonly ObscuredString INPROGRESSKEY = "inprogressblocktype";
        private static readonly ObscuredString STARTLEARNTIMEKEY = "startlearntime";
        /// <summary>
        /// The stored key text is "startlearnmin" and it carries StartLearnMin, not an hour count.
        /// </summary>
        private static readonly ObscuredString STARTLEARNHOURKEY = "startlearnmin";
        /// <summary>
        /// Carries the NowMin value.
        /// </summary>
        private static readonly ObscuredString NOWEXPKEY = "nowexp";
        private static readonly ObscuredString ADDTYPEKEY = "addBlockType";
        private static readonly ObscuredString IDKEY = "id";
        private static readonly ObscuredString WEAPONKEY = "weaponid";
        private static readonly ObscuredString EQUIPKEY = "equipiid";
        //累積獎勵
        private static readonly ObscuredString LVUPREWARDCANGETKEY = "lvuprewardcangetkey";

        //學習獎勵
        private static readonly ObscuredString LEARNREWARDCANGETKEY = "learnrewardcangetkey";
        private static readonly ObscuredString LEARNREWARDIDKEY = "learnid";
        private ObscuredInt m_LearnProgress = 0;

        /// <summary>
        /// 學習進度
        /// </summary>
        public ObscuredInt LearnProgress
        {
            get { return m_LearnProgress; }
            set { m_LearnProgress = value; }
        }

        private ObscuredInt m_InProgressLearnBlock = 0;

        /// <summary>
        /// 學習積木中
        /// </summary>
        public BlockType InProgressLearnBlock
        {
            // The block is stored as a plain int; a value of 0 is treated throughout as "no block
            // being learned".
            get { return (BlockType) (int) m_InProgressLearnBlock; }
            set
            {
                // A non-zero block is also appended to AllBlockType, so code reading AllBlockType
                // sees it at once; setting 0 only clears the in-progress value.
                if (value != 0)
                    m_AllBlockType.Add(value);

                m_InProgressLearnBlock = (int) value;
            }
        }


        private ObscuredString m_StartLearnTimeStamp = string.Empty;

        /// <summary>
        /// 開始學習時間
        /// </summary>
        public DateTime StartLearnTime
        {
            // Only the timestamp string is stored; both directions convert through TimeManager.
            get { return TimeManager.Instance.GetTime(m_StartLearnTimeStamp); }
            set { m_StartLearnTimeStamp = TimeManager.Instance.GetTimeStamp(value, true); }
        }

        private ObscuredInt m_StartLearnMin = 0;

        /// <summary>
        /// 開始學習分鐘數
        /// </summary>
        public ObscuredInt StartLearnMin
        {
            get { return m_StartLearnMin; }
            set { m_StartLearnMin = value; }
        }

        private ObscuredInt m_NowMin = 0;

        /// <summary>
        /// 目前學習經驗
        /// </summary>
        public ObscuredInt NowMin
        {
            get { return m_NowMin; }
            set { m_NowMin = value; }
        }

        private readonly List<BlockType> m_AddBlockType = new List<BlockType>();

        /// <summary>
        /// 後來新增的積木表
        /// </summary>
        public List<BlockType> AddBlockType
        {
            get { return m_AddBlockType; }
        }

        private readonly List<BlockType> m_AllBlockType = new List<BlockType>();

        /// <summary>
        /// 所有的積木種類
        /// </summary>
        public List<BlockType> AllBlockType
        {
            get { return m_AllBlockType; }
        }

        private ObscuredInt m_LvUpRewardCanGetId = 0;

        public ObscuredInt LvUpRewardCanGetId
        {
            get { return m_LvUpRewardCanGetId; }
            set { m_LvUpRewardCanGetId = value; }
        }

        private ObscuredBool m_LearnRewardCanGet = false;

        public ObscuredBool LearnRewardCanGet
        {
            get { return m_LearnRewardCanGet; }
            set { m_LearnRewardCanGet = value; }
        }

        private ObscuredInt m_LearnRewardId = 0;

        public ObscuredInt LearnRewardId
        {
            get { return m_LearnRewardId; }
            set { m_LearnRewardId = value; }
        }

        public HeroData(ObscuredInt id) : base(id)
        {
        }
        public HeroData()
        {             
        }

        /// <summary>
        /// Copies the elements of both lists into this object's own lists, so later edits to either
        /// object's lists do not affect the other.
        /// </summary>
        public HeroData(HeroData data) : base(data)
        {
            m_AddBlockType.AddRange(data.AddBlockType);
            m_AllBlockType.AddRange(data.AllBlockType);
        }

        public override int Progress
        {
            // One point per added block type, for example three added types give a progress of 3.
            get { return m_AddBlockType.Count; }
        }


        public override bool ReadFromFile(JsonObject data)
        {
            // Keys missing from the JSON fall back to the default argument, 0 here.
            JsonUtility.TryGetInt(data, LEARNPROGRESSKEY, out m_LearnProgress, 0);
            JsonUtility.TryGetInt(data, INPROGRESSKEY, out m_InProgressLearnBlock, 0);
            JsonUtility.TryGetString(data, STARTLEARNTIMEKEY, out m_StartLearnTimeStamp);

            JsonUtility.TryGetInt(data, STARTLEARNHOURKEY, out m_StartLearnMin, 0);
            JsonUtility.TryGetInt(data, NOWEXPKEY, out m_NowMin, 0);
            JsonUtility.TryGetInt(data, IDKEY, out m_DataId, 0);
            JsonUtility.TryGetInt(data, WEAPONKEY, out m_WeaponId, 0);
            JsonUtility.TryGetInt(data, EQUIPKEY, out m_EquipId, 0);
            JsonUtility.TryGetInt(data, LVUPREWARDCANGETKEY, out m_LvUpRewardCanGetId, 0);
            JsonUtility.TryGetBool(data, LEARNREWARDCANGETKEY, out m_LearnRewardCanGet);
            JsonUtility.TryGetInt(data, LEARNREWARDIDKEY, out m_LearnRewardId, 0);

			// If the key is absent, the object stays null, the cast yields null and the loop is
			// skipped; a value that is not a List<object> makes the cast throw
			// InvalidCastException.
			object addTypeListObj = null;
            data.TryGetValue(ADDTYPEKEY, out addTypeListObj);
            
			var addTypeList = (List<object>) addTypeListObj;

            if (addTypeList != null)
                for (var i = 0; i < addTypeList.Count; i++)
                {
                    // Each element goes through ToString and int.Parse, so a JSON number 5 becomes
                    // BlockType 5, while non-numeric text throws FormatException.
                    var type = (BlockType) int.Parse(addTypeList[i].ToString());
                    m_AddBlockType.Add(type);
                }

            // AllBlockType is built as the added types followed by the in-progress block when it
            // is non-zero; both lists are appended to, keeping any entries already present.
            m_AllBlockType.AddRange(m_AddBlockType);

            if (InProgressLearnBlock != 0)
                m_AllBlockType.Add(InProgressLearnBlock);

            // Reports success for every input that does not throw.
            return true;
        }

        /// <summary>
        /// Writes the same keys that ReadFromFile reads, casting the obscured values to plain int
        /// or bool for the JSON. AllBlockType is not written, because ReadFromFile derives it.
        /// </summary>
        public override void WriteToFile(JsonObject data)
        {
            data.Add(IDKEY, (int) m_DataId);
            data.Add(LEARNPROGRESSKEY, (int) m_LearnProgress);
            data.Add(INPROGRESSKEY, (int) m_InProgressLearnBlock);
            data.Add(STARTLEARNTIMEKEY, m_StartLearnTimeStamp.ToString());
            data.Add(STARTLEARNHOURKEY, (int) m_StartLearnMin);
            data.Add(NOWEXPKEY, (int) m_NowMin);
            data.Add(WEAPONKEY, (int) m_WeaponId);
            data.Add(EQUIPKEY, (int) m_EquipId);
            data.Add(LVUPREWARDCANGETKEY, (int) m_LvUpRewardCanGetId);
            data.Add(LEARNREWARDCANGETKEY, (bool) m_LearnRewardCanGet);
            data.Add(LEARNREWARDIDKEY, (int) m_LearnRewardId);
            // Block types are saved as an array of ints, which matches the int.Parse loop in
            // ReadFromFile.
            var addType = new JsonArray();
            foreach (var type in m_AddBlockType)
                addType.Add((int) type);
            data.Add(ADDTYPEKEY, addType);
        }

        /// <summary>
        /// Resets the fields to their start values and empties both block lists, so a following
        /// ReadFromFile starts from empty lists.
        /// </summary>
        public override void ClearData()
        {
        	m_DataId = 60001;
            m_LearnProgress = 0;
            m_InProgressLearnBlock = 0;
            m_StartLearnTimeStamp = string.Empty;
            m_StartLearnMin = 0;
            m_NowMin = 0;
            m_WeaponId = 0;
            m_EquipId = 0;
            m_LvUpRewardCanGetId = 0;
            m_LearnRewardCanGet = false;

            m_AddBlockType.Clear();
            m_AllBlockType.Clear();
        }

        /// <summary>
        /// Sets only the id and leaves every other field untouched.
        /// </summary>
        public override void SetDefaultValue()
        {
            m_DataId = 60001;
        }

        public void AddNewBlockTypeToHero(BlockType type)
        {
            // The Contains check keeps duplicates out of AddBlockType. AllBlockType is not updated
            // here.
            if (!m_AddBlockType.Contains(type))
                m_AddBlockType.Add(type);
        }

        public override int GetWeaponSkillId()
        {
            var id = 0;
            // The base class result comes first; the attack skill id is used only when the base
            // returns 0.
            id = base.GetWeaponSkillId();
            if (id == 0)
            {
                id = GetWeaponAtkSkillId();
            }

            return id;
        }

        public double GetHeroLv()
        {
            // Each added block type counts 1 and each learn progress point counts 0.1, for example
            // 3 types and progress 5 give about 3.5.
            return (m_AddBlockType.Count*1) + ((int) LearnProgress*0.1f);
        }
    }
}
