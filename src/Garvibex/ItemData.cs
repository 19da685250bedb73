/*
 * Turns one row of the item table into an ItemData and decodes its effect column when asked.
 * ParseCSV reads the row's columns in sequence through CSVUtility. Most accessors then check the
 * item type and, when it matches, parse the shared effect string into a small value class such as
 * PieceData, WeaponEffect, BlockProper, EquipEffect or SeedData, each of which splits on '|'. When
 * the type does not match, these accessors return a default-constructed object, zero or an empty
 * list instead of null; GetRandomItem returns null. Parse errors inside the decoders are caught
 * and logged, and unparsed fields keep their defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvibex;

namespace Garvibex
{
    public class ItemData : CSVData
    {
        private string m_ItemIcon = string.Empty;
        /// <summary>
        /// Holds a string-table key, not text; ItemName resolves it through GameUtility.GetString
        /// on every read.
        /// </summary>
        private int m_ItemName;
        private ItemType m_ItemType;
        private int m_ItemStar;
        private int m_ItemGroup;
        /// <summary>
        /// Raw effect column whose format depends on m_ItemType; it is only interpreted by the
        /// type-checking Get* accessors below.
        /// </summary>
        private string m_ItemEffect;
        /// <summary>
        /// Parsed JSON object that maps a character id, stored as a string key, to a list of avatar
        /// ids; EquipAvatarId reads it.
        /// </summary>
        private SimpleJson.JsonObject m_EquipAvatarId;
        private int m_ItemDes;
        private List<int> m_ItemGain;
        private int m_ExchangeCount;
        private bool m_IsNewNotice;
        private int m_ItemValue;

        /// <summary>
        /// An empty list means the item has no character restriction; see IsUserLimit.
        /// </summary>
        private List<int> m_ItemUserLimit = new List<int>();
        private GroupEquipData m_GroupEquipData = new GroupEquipData();
        private MatesEquipData m_MatesEquipData = new MatesEquipData();

        public ItemData() { }

        public string ItemName { get { return GameUtility.GetString(m_ItemName); } }

        public ItemType ItemType { get { return m_ItemType; } }

        public int ItemStar { get { return m_ItemStar; } }

        public int ItemGroup { get { return m_ItemGroup; } }

        public string ItemIcon { get { return m_ItemIcon; } }

        public string ItemEffect { get { return m_ItemEffect; } }

        public List<int> ItemUserLimit { get { return m_ItemUserLimit; } }

        public GroupEquipData GroupEquipData { get { return m_GroupEquipData; } }

        public MatesEquipData MatesEquipData { get { return m_MatesEquipData; } }

        public string ItemDes { get { return GameUtility.GetString(m_ItemDes); } }

        public List<int> ItemGain { get { return m_ItemGain; } }

        public int ExchangeCount { get { return m_ExchangeCount; } }

        public bool IsNewNotice { get { return m_IsNewNotice; } }

        public int ItemValue { get { return m_ItemValue; } }

        /// <summary>
        /// The getters are called in column order, so the order of these reads must match the
        /// table's columns; inserting or moving one read shifts every later field. The method
        /// always reports success.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool bRet = true;
            CSVUtility OpenUtility = new CSVUtility(ItemData);

            m_Id = OpenUtility.GetInt;
            m_ItemName = OpenUtility.GetInt;
            m_ItemType = (ItemType)OpenUtility.GetInt;
            m_ItemStar = OpenUtility.GetInt;
            m_ItemGroup = OpenUtility.GetInt;
            m_ItemIcon = OpenUtility.GetString;
            m_ItemEffect = OpenUtility.GetString;
            m_ItemUserLimit = OpenUtility.GetIntList;
            // Group and mates equipment records are looked up by id through their managers while
            // this row is parsed, not when the properties are read.
            m_GroupEquipData = GroupEquipDataManager.Instance.GetSafeData(OpenUtility.GetInt);
            m_MatesEquipData = MatesEquipDataManager.Instance.GetSafeData(OpenUtility.GetInt);
            m_EquipAvatarId = OpenUtility.GetJson;
            m_ItemDes = OpenUtility.GetInt;
            m_ItemGain = OpenUtility.GetIntList;
            m_ExchangeCount = OpenUtility.GetInt;
            m_IsNewNotice = OpenUtility.GetBool;
            m_ItemValue = OpenUtility.GetInt;

            return bRet;
        }

        /// <summary>
        /// Returns an empty EquipEffect unless the item is Equipment, in which case the effect
        /// string is parsed into a list of effect entries.
        /// </summary>
        public EquipEffect GetEquipEffect()
        {
            EquipEffect effect = new EquipEffect();
            if(m_ItemType == Garvibex.ItemType.Equipment)
            {
                effect = new EquipEffect(m_ItemEffect);
            }
            return effect;
        }

        /// <summary>
        /// Returns a WeaponEffect with zeroed fields unless the item is a Weapon; the effect string
        /// must then hold four '|'-separated integers.
        /// </summary>
        public WeaponEffect GetWeaponEffect()
        {
            WeaponEffect effect = new WeaponEffect();
            if(m_ItemType == Garvibex.ItemType.Weapon)
            {
                effect = new WeaponEffect(m_ItemEffect);
            }
            return effect;
        }

        /// <summary>
        /// BattleItem effects are read here as a type|arg pair; for any other item type both fields
        /// stay at their defaults.
        /// </summary>
        public BlockProper GetProperEffect()
        {
            BlockProper proper = new BlockProper();
            if(m_ItemType == ItemType.BattleItem)
            {
                proper = new BlockProper(m_ItemEffect);
            }
            return proper;
        }

        /// <summary>
        /// Only Piece items decode their recipe; for other types CompoundItemId is 0, and
        /// ItemDataManager.GetItemToPiece depends on that to skip them.
        /// </summary>
        public PieceData GetPieceData()
        {
            PieceData data = new PieceData();
            if(m_ItemType == ItemType.Piece)
            {
                data = new PieceData(m_ItemEffect);
            }
            return data;
        }

        /// <summary>
        /// Converts the character id to a string key, then turns each element of the stored list
        /// into an int through ToString and int.Parse; for {"101":[5,6]}, EquipAvatarId(101) yields
        /// [5, 6]. A null object or a missing key gives an empty list, and a failing element is
        /// logged while the ids already added are kept.
        /// </summary>
        public List<int> EquipAvatarId(int Charid)
        {
            List<int> Avatarlist = new List<int>();
            try
            {
                object temp;
                if(m_EquipAvatarId != null && m_EquipAvatarId.TryGetValue(Charid.ToString(),out temp))
                {
                    List<object> objlist = (List<object>)temp;
                    if (objlist != null)
                    {
                        for (int i = 0; i < objlist.Count; i++)
                        {
                            int avatarid = int.Parse(objlist[i].ToString());
                            Avatarlist.Add(avatarid);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                PelviRio.GameDebug.Log(e.Message);
            }
            return Avatarlist;
        }

        /// <summary>
        /// Character items store a bare integer character id as their effect; any other type, or a
        /// value that does not parse, returns 0.
        /// </summary>
        public int GetCharacterId()
        {
            int headId = 0;
            if(m_ItemType == ItemType.Character)
            {
                try
                {
                    headId = int.Parse(m_ItemEffect);
                }
                catch (System.Exception e)
                {
                    PelviRio.GameDebug.Log(e.Message);
                }
            }
            return headId;
        }

        /// <summary>
        /// Only a single integer effect parses here and is cast to BlockType; any other text is
        /// logged and gives BlockType.None, as do non-BattleItem items.
        /// </summary>
        public BlockType GetBlockType()
        {
            BlockType m_Type = BlockType.None;
            if(m_ItemType == ItemType.BattleItem)
            {
                try
                {
                    m_Type = (BlockType)int.Parse(m_ItemEffect);
                }
                catch (System.Exception e)
                {
                    PelviRio.GameDebug.Log(e.Message);
                }
            }
            return m_Type;
        }

        /// <summary>
        /// True when the item has no restriction (an empty list) or lists charid; with limits [3,
        /// 7], charid 7 passes and 5 does not.
        /// </summary>
        public bool IsUserLimit(int charid)
        {
            bool bUserLimit = false;
            if(m_ItemUserLimit.Count == 0 || m_ItemUserLimit.Contains(charid))
            {
                bUserLimit = true;
            }
            return bUserLimit;
            
        }

        /// <summary>
        /// EnergyItem effects are a bare integer; other types and parse failures give 0.
        /// </summary>
        public int GetEnergyItemValue()
        {
            int value = 0;
            if(m_ItemType == ItemType.EnergyItem)
            {
                try
                {
                    value = int.Parse(m_ItemEffect);
                }
                catch (System.Exception e)
                {
                    PelviRio.GameDebug.Log(e.Message);
                }
            }
            return value;
        }

        /// <summary>
        /// Wraps the effect string in a one-element row so CSVUtility can read it as a list of
        /// RandomReward entries, then lets GameUtility.GetRandomItemInList pick one. Returns null
        /// for non-RandomItem items or an empty list, so callers must check for null.
        /// </summary>
        public UserItemData GetRandomItem()
        {
            UserItemData item = null;
            if(this.ItemType == Garvibex.ItemType.RandomItem)
            {
                CSVUtility OpenUtility = new CSVUtility(new string[] { ItemEffect });
                List<RandomReward> data = OpenUtility.GetListT<RandomReward>();
                if (data.Count > 0)
                {
                    item = GameUtility.GetRandomItemInList(data);
                }
            }
            return item;
        }

        /// <summary>
        /// GiftBox effects are parsed the same way into every contained UserItemData; other types
        /// give an empty list.
        /// </summary>
        public List<UserItemData> GetGiftBoxHad()
        {
            List<UserItemData> list = new List<UserItemData>();
            if(this.ItemType == Garvibex.ItemType.GiftBox)
            {
                CSVUtility OpenUtility = new CSVUtility(new string[] { ItemEffect });
				list = OpenUtility.GetListT<UserItemData> ();
            }

            return list;
        }

        /// <summary>
        /// For Seed items the effect string is decoded into fruit, reward, growth and recipe
        /// fields; other types get an empty SeedData.
        /// </summary>
        public SeedData GetSeedData()
        {
            SeedData data = new SeedData();
            if(this.ItemType == Garvibex.ItemType.Seed)
            {
                data = new SeedData(m_ItemEffect);
            }
            return data;
        }
    }


    /// <summary>
    /// Recipe for combining pieces: which item they make, how many pieces that takes and the cash
    /// cost.
    /// </summary>
    public class PieceData
    {
        private int m_CompoundItemId;
        private int m_NeedCount;
        private int m_NeedCash;


        public PieceData() { }

        /// <summary>
        /// Expects exactly compoundId|needCount|needCash, e.g. 2001|10|50. Any other field count
        /// leaves all three at 0, and a non-numeric field is logged while the fields parsed before
        /// it keep their values.
        /// </summary>
        public PieceData(string Str)
        {
            try
            {
                // A null Str throws here; the catch below logs it and the object keeps its
                // defaults.
                var strings = Str.Split('|');
                if (strings.Length == 3)
                {
                    m_CompoundItemId = int.Parse(strings[0]);
                    m_NeedCount = int.Parse(strings[1]);
                    m_NeedCash = int.Parse(strings[2]);
                }
            }
            catch (System.Exception e)
            {
                PelviRio.GameDebug.Log("Get PieceData Error!" + e.Message);
            }
        }

        public int CompoundItemId { get { return m_CompoundItemId; } }

        public int NeedCount { get { return m_NeedCount; } }

        public int NeedCash { get { return m_NeedCash; } }
    }


    /// <summary>
    /// Skill setup decoded from a weapon's effect column.
    /// </summary>
    public class WeaponEffect
    {
        private BlockType m_BlockType;
        private int m_MatchSkillId;
        private int m_MatchSkillAtkId;
        private int m_PassiveSkillId;

        public WeaponEffect() { }

        /// <summary>
        /// Expects exactly four fields, blockType|matchSkillId|matchSkillAtkId|passiveSkillId; e.g.
        /// 2|301|302|0 sets BlockType to (BlockType)2 and the three ids to 301, 302 and 0. Other
        /// field counts leave all of them at 0.
        /// </summary>
        public WeaponEffect(string effectStr)
        {
            try
            {
                var strings = effectStr.Split('|');
                if (strings.Length == 4)
                {
                    m_BlockType = (BlockType)int.Parse(strings[0]);
                    m_MatchSkillId = int.Parse(strings[1]);
                    m_MatchSkillAtkId = int.Parse(strings[2]);
                    m_PassiveSkillId = int.Parse(strings[3]);
                }
            }
            catch (System.Exception e)
            {
                PelviRio.GameDebug.Log("Get WeaponEffect Error!" + e.Message);
            }
        }

        public BlockType BlockType { get { return m_BlockType; } }

        public int MatchSkillId { get { return m_MatchSkillId; } }

        public int MatchSkillAtkId { get { return m_MatchSkillAtkId; } }

        public int PassiveSkillId { get { return m_PassiveSkillId; } }
    }

    /// <summary>
    /// Battle item property, decoded as a BlockProperType plus one integer argument.
    /// </summary>
    public class BlockProper
    {
        private BlockProperType m_type;
        private int m_arg;
        public BlockProper() { }

        /// <summary>
        /// Needs exactly two fields, type|arg; any other count leaves Type and Arg at their
        /// defaults.
        /// </summary>
        public BlockProper(string properStr)
        {
            try
            {
                string[] sp = properStr.Split('|');
                if(sp.Length == 2)
                {
                    m_type = (BlockProperType)(int.Parse(sp[0]));
                    m_arg = int.Parse(sp[1]);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Get Block Proper Error ! " + e.Message);
            }
            
        }

        public BlockProperType Type
        {
            get
            {
                return m_type;
            }
        }

        public int Arg
        {
            get
            {
                return m_arg;
            }
        }
    }

    /// <summary>
    /// List of equipment effects decoded from one effect string.
    /// </summary>
    public class EquipEffect
    {
        private List<EquipEffectData> m_Effect = new List<EquipEffectData>();

        public EquipEffect() { }

        /// <summary>
        /// Each '|'-separated segment is one effect, and its fields are split on the double-quote
        /// character. The first field picks the parser: 8 gives DecBattleLimitData, 10 gives
        /// DamageCirtEffectData, and any other value gives the base EquipEffectData. For
        /// 8"3"50|1"20 the list receives a limit entry (type 8, block type 3, value 50) and a base
        /// entry (type 1, value 20). Empty segments, such as one after a trailing '|', are skipped.
        /// </summary>
        public EquipEffect(string effectStr)
        {
            try
            {
                string[] sp = effectStr.Split('|');
                for (int i = 0; i < sp.Length; i++)
                {
                    if (!string.IsNullOrEmpty(sp[i]))
                    {
                        string[] temp = sp[i].Split('"');
                        if (temp.Length > 0 && temp[0] == "8")
                        {
                            DecBattleLimitData data = new DecBattleLimitData();
                            data.ParseCSV(temp);
                            m_Effect.Add(data);
                        }
                        else if (temp.Length > 0 && temp[0] == "10")
                        {
                            DamageCirtEffectData data = new DamageCirtEffectData();
                            data.ParseCSV(temp);
                            m_Effect.Add(data);
                        }
                        else
                        {

                            EquipEffectData data = new EquipEffectData();
                            data.ParseCSV(temp);
                            m_Effect.Add(data);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception stops parsing, but the effects added before it stay in the list.
                PelviRio.GameDebug.Log("Get equipEffect Error!" + e.Message);
            }
        }

        public List<EquipEffectData> Effect { get { return m_Effect; } }
    }

    /// <summary>
    /// Base effect entry with two columns: effect type, then value.
    /// </summary>
    public class EquipEffectData : CSVData
    {
        protected EquipEffectType m_Type;
        protected int m_Value;

        public EquipEffectData() { }

        public EquipEffectType Type { get { return m_Type; } }

        public int Value { get { return m_Value; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bRet = true;
            CSVUtility OpenUtility = new CSVUtility(ItemData);

            m_Type = (EquipEffectType)OpenUtility.GetInt;
            m_Value = OpenUtility.GetInt;

            return bRet;
        }
    }

    public class DecBattleLimitData : EquipEffectData
    {
        private BlockType m_LimitBlockType;

        public DecBattleLimitData() { }

        public BlockType LimitBlockType { get { return m_LimitBlockType; } }

        /// <summary>
        /// The column order differs from the base class: the limit block type comes between the
        /// type and the value.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool bRet = true;
            CSVUtility OpenUtility = new CSVUtility(ItemData);

            m_Type = (EquipEffectType)OpenUtility.GetInt;
            m_LimitBlockType = (BlockType)OpenUtility.GetInt;
            m_Value = OpenUtility.GetInt;

            return bRet;
        }
    }

    public class DamageCirtEffectData : EquipEffectData
    {
        private float m_CirtValue;

        public DamageCirtEffectData() { }

        public float CirtValue { get { return m_CirtValue; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bRet = true;
            CSVUtility OpenUtility = new CSVUtility(ItemData);

            m_Type = (EquipEffectType)OpenUtility.GetInt;
            m_Value = OpenUtility.GetInt;
            // The third column is stored in hundredths, so 150 becomes a CirtValue of 1.5.
            int temp = OpenUtility.GetInt;
            m_CirtValue = temp * 0.01f;

            return bRet;
        }
    }

    /// <summary>
    /// Seed growth and harvest data decoded from a seed item's effect column.
    /// </summary>
    public class SeedData
    {
        private string m_FruitIcon;
        private UserItemData m_FruitRewardItem;
        private int m_GrowTime;
        private int m_CompoundItemId;
        private int m_NeedCount;

        public SeedData() { }

        /// <summary>
        /// Expects exactly six fields,
        /// fruitIcon|rewardItemId|rewardCount|growTime|compoundItemId|needCount. With any other
        /// count, FruitRewardItem and FruitIcon stay null and the numbers stay 0.
        /// </summary>
        public SeedData(string Str)
        {
            try
            {
                var strings = Str.Split('|');
                if (strings.Length == 6)
                {
                    m_FruitIcon = strings[0];
                    int itemId = int.Parse(strings[1]);
                    int itemCount = int.Parse(strings[2]);
                    m_FruitRewardItem = new UserItemData(itemId, itemCount);
                    m_GrowTime = int.Parse(strings[3]);
                    m_CompoundItemId = int.Parse(strings[4]);
                    m_NeedCount = int.Parse(strings[5]);
                }
            }
            catch (System.Exception e)
            {
                PelviRio.GameDebug.Log("Get SeedData Error!" + e.Message);
            }
        }

        public string FruitIcon { get { return m_FruitIcon; } }

        public UserItemData FruitRewardItem { get { return m_FruitRewardItem; } }

        public int GrowTime { get { return m_GrowTime; } }

        public int CompoundItemId { get { return m_CompoundItemId; } }

        public int NeedCount { get { return m_NeedCount; } }
    }
}
