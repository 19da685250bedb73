/*
 * Holds one combatant's battle stats and animation timings, plus small trackers for skills and
 * buffs. CharacterInfo keeps hp, attack, their starting copies, the prefab name and model timings,
 * and turns them into per-action durations. MateInfo and EnemyInfo fill that base from different
 * data sources, and each of their constructors ends by copying timing and delay values from the
 * CharModelData found by model id. SkillUseInfo records which trigger thresholds of a skill are
 * used up, and DelaySkill counts a skill down step by step. BuffUseInfo and BuffEffect bundle an
 * active buff's source, data, value and visual effect.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Base record of a combatant. Hp and Attack are writable next to DefaultHp and DefaultAttack,
    /// and the derived constructors set each pair from the same source value, so the defaults keep
    /// the starting numbers.
    /// </summary>
    public class CharacterInfo
    {
        int charId;
        int hp;
        int defaultHp;
        int attack;
        int defaultattack;
        string prefabName;
        string animalPrefabName;
        float attackPreTime;
        float attackTime;
        float heavyAttackPreTime;
        float heavyAttackTime;
        float hitTime;
        float conjureTime;
        float dieTime;
        int normalskill;
        List<int> passiveskill = new List<int>();
        
        /// <summary>
        /// Each derived constructor replaces this list and HeavyDelayTime by reference with the
        /// model data's own lists. GetAtkDelayTime copies them instead of appending to them.
        /// </summary>
        public List<float> AtkDelayTime = new List<float> ();
        
        public List<float> HeavyDelayTime = new List<float> ();
        
        public float DelaySkillSkillTime;
        public float DelaySkillNormalTime;
        public float DelayNormalNormalTime;
        
        public CharacterInfo()
        {

        }
        
        public int CharId
        {
            get { return charId; }
            set { charId = value; }
        }
        
        public int Hp
        {
            get { return hp; }
            set { hp = value; }
        }
        
        public int DefaultHp
        {
            get { return defaultHp; }
            set { defaultHp = value; }
        }
        
        public int Attack
        {
            get { return attack; }
            set { attack = value; }
        }
        
        public int DefaultAttack
        {
            get { return defaultattack; }
            set { defaultattack = value; }
        }
        
        public string PrefabName
        {
            get { return prefabName; }
            set { prefabName = value; }
        }
        
        public string AnimalPrefabName
        {
            get { return animalPrefabName; }
            set { animalPrefabName = value; }
        }
        
        public float AttackPreTime
        {
            get { return attackPreTime; }
            set { attackPreTime = value; }
        }
        
        public float AttackTime
        {
            get { return attackTime; }
            set { attackTime = value; }
        }
        
        public float HeavyAttackPreTime
        {
            get { return heavyAttackPreTime; }
            set { heavyAttackPreTime = value; }
        }
        
        public float HeavyAttackTime
        {
            get { return heavyAttackTime; }
            set { heavyAttackTime = value; }
        }
        
        public float HitTime
        {
            get { return hitTime; }
            set { hitTime = value; }
        }
        
        public float ConjureTime
        {
            get { return conjureTime; }
            set { conjureTime = value; }
        }
        
        public float DieTime
        {
            get { return dieTime; }
            set { dieTime = value; }
        }
        
        public int NormalSkill
        {
            get { return normalskill; }
            set { normalskill = value; }
        }
        
        public List<int> PassiveSkill
        {
            get { return passiveskill; }
            set { passiveskill = value; }
        }
        
        /// <summary>
        /// Returns the part of the action after its pre-time. For Attack with AttackTime 1.2 and
        /// AttackPreTime 0.4 this is 0.8. Any other type gives 0, and a pre-time larger than the
        /// total gives a negative value.
        /// </summary>
        public float GetEndTime(CharActionType type)
        {
            float endTime = 0;
            switch (type) {
                case CharActionType.Attack:
                    endTime = attackTime - attackPreTime;
                    break;
                case CharActionType.HeavyAttack:
                    endTime = heavyAttackTime - heavyAttackPreTime;
                    break;
            }
            return endTime;
        }
        
        /// <summary>
        /// Returns the pre-time for Attack or HeavyAttack and 0 for other types. Pre-time plus
        /// GetEndTime equals GetActionTime for these two types.
        /// </summary>
        public float GetPreTime(CharActionType type)
        {
            float starTime = 0;
            switch (type) {
                case CharActionType.Attack:
                    starTime = attackPreTime;
                    break;
                case CharActionType.HeavyAttack:
                    starTime = heavyAttackPreTime;
                    break;
            }
            return starTime;
        }
        
        /// <summary>
        /// Returns the full duration of an action from the model timings. Burst uses a fixed 2.0
        /// whatever the model says, and any type not listed returns 0.
        /// </summary>
        public float GetActionTime(CharActionType type)
        {
            float time = 0;
            
            switch (type) {
                case CharActionType.Attack:
                    time = attackTime;
                    break;
                case CharActionType.Hit:
                    time = hitTime;
                    break;
                case CharActionType.Die:
                    time = dieTime;
                    break;
                case CharActionType.Burst:
                    time = 2.0f;
                    break;
                case CharActionType.Conjure:
                    time = conjureTime;
                    break;
                case CharActionType.HeavyAttack:
                    time = heavyAttackTime;
                    break;
            }
            
            return time;
        }
        
        /// <summary>
        /// This overload for AnimalState uses fixed durations that ignore the model data: Die 1.0,
        /// Eat and Jump 1.5, Idle 0.2, anything else 0.
        /// </summary>
        public float GetActionTime(AnimalState type)
        {
            float time = 0;
            
            switch (type) {
            case AnimalState.Die:
                time = 1.0f;
                break;
            case AnimalState.Eat:
                time = 1.5f;
                break;
            case AnimalState.Jump:
                time = 1.5f;
                break;
            case AnimalState.Idle:
                time = 0.2f;
                break;
            }
            
            return time;
        }
        
        /// <summary>
        /// Builds a fresh list of the Attack or HeavyAttack delays with one extra 0 appended; for
        /// example [0.2, 0.5] becomes [0.2, 0.5, 0]. Copying first leaves the shared model list
        /// untouched. Other types return an empty list.
        /// </summary>
        public List<float> GetAtkDelayTime (CharActionType type)
        {
            List<float> destList = new List<float> ();
            
            if (type == CharActionType.Attack) {
                destList.AddRange (AtkDelayTime);
                destList.Add (0);
            } else if (type == CharActionType.HeavyAttack) {
                destList.AddRange (HeavyDelayTime);
                destList.Add (0);
            }
            return destList;
        }
    }
    
    /// <summary>
    /// Player-side combatant with block type, leader flag, gear and weapon-driven skills. Its four
    /// constructors build it from hero data, game character data, raw character data, or a block
    /// type alone.
    /// </summary>
    public class MateInfo : CharacterInfo
    {
        public BlockType blockType;
        public bool isLeader = false;
        public List<int> AvatarInfo = new List<int>();
        public ItemData WeaponData = new ItemData ();
        public ItemData EquipData = new ItemData ();
        public List<BlockType> LeaderAddedType = new List<BlockType> ();
        /// <summary>
        /// Progress value for each block type in LeaderAddedType. Fully added types get 1.0 and the
        /// type still being learned gets a fraction. Only the hero-data constructor fills it.
        /// </summary>
        public Dictionary<BlockType, float> LeaderBlockTypeProgress = new Dictionary<BlockType, float> ();
        public int MatchSkill = 0;
        public int MatchAtkSkill = 0;
        /// <summary>
        /// Builds a mate from hero data. Unlike the other constructors, it always sets isLeader,
        /// fills the leader block-type progress, and picks the prefab name by whether a weapon is
        /// present.
        /// </summary>
        public MateInfo (HeroData data)
        {
            // load data by assetid 
            CharId = (int)data.DataId;
            Hp = data.Data.Hp;
            DefaultHp = data.Data.Hp;
            Attack = data.Data.Attack;
            DefaultAttack = data.Data.Attack;
            NormalSkill = data.Data.NormalSkill;
            blockType = data.GetWeaponBlockType ();
            PassiveSkill.AddRange (data.Data.PassiveSkill);
            LeaderAddedType.AddRange (data.AddBlockType);
            // Every already-added block type starts at full progress 1.0. Dictionary.Add throws if
            // AddBlockType holds the same type twice.
            for (int i = 0; i < LeaderAddedType.Count; i++) {
                LeaderBlockTypeProgress.Add (LeaderAddedType [i], 1.0f);
            }
            // The type being learned is appended only when it differs from the enum's default
            // value. Its progress is LearnProgress cast to int and then multiplied by 0.1, so 7
            // gives 0.7. Add throws if that type is already a key.
            if (data.InProgressLearnBlock != default(BlockType)) {
                LeaderAddedType.Add (data.InProgressLearnBlock);
                LeaderBlockTypeProgress.Add (data.InProgressLearnBlock, (int)data.LearnProgress * 0.1f);
            }
            
            isLeader = true;
            AvatarInfo=data.EquipmentInfo();
            WeaponData = data.GetWeaponData ();
            EquipData = data.GetEquipData ();
            // The result of GetWeaponData replaces the non-null initializer, so a missing weapon
            // skips this block and the match skill ids stay 0. The weapon's passive skill is
            // appended after the character's own passives, and only when its id is nonzero.
            if (WeaponData != null) {
                WeaponEffect Weaponeffect = WeaponData.GetWeaponEffect ();
                MatchSkill = Weaponeffect.MatchSkillId;
                MatchAtkSkill = Weaponeffect.MatchSkillAtkId;
                if (Weaponeffect.PassiveSkillId != 0) {
                    PassiveSkill.Add (Weaponeffect.PassiveSkillId);
                    Debug.Log ("add passiveskill" + PassiveSkill.Count.ToString ());
                }
            }
            
            CharModelData _ModelData = CharModelDataManager.Instance.GetSafeData (data.Data.ModelId);
            
            // Without a weapon the prefab name gets the "_NW" suffix, so a model named Knight
            // becomes Knight_NW. The other constructors always use the plain model name.
            if (WeaponData != null) {
                PrefabName = _ModelData.ModelName;
            } else {
                PrefabName = _ModelData.ModelName + "_NW";
            }
            
            
            AttackPreTime = _ModelData.AttackPreTime;
            AttackTime = _ModelData.AttackTime;
            HitTime = _ModelData.HitTime;
            ConjureTime = _ModelData.ConjureTime;
            DieTime = _ModelData.DieTime;
            HeavyAttackPreTime = _ModelData.HeavyAttackPreTime;
            HeavyAttackTime = _ModelData.HeavyAttackTime;
            // Both delay lists are taken by reference, so this mate and the model data share one
            // list instance each.
            AtkDelayTime = _ModelData.AtkDelayTime;
            HeavyDelayTime = _ModelData.HeavyDelayTime;
            
            DelaySkillSkillTime = _ModelData.Delay_Skill_SkillTime;
            DelaySkillNormalTime = _ModelData.Delay_Skill_NormalTime;
            DelayNormalNormalTime = _ModelData.Delay_Normal_NormalTime;
        }
        
        /// <summary>
        /// Builds a mate from game character data. isLeader comes from IsHero, and LeaderAddedType
        /// and LeaderBlockTypeProgress are never filled here, so they stay empty.
        /// </summary>
        public MateInfo (GameCharacterData data)
        {
            // load data by game character data 
            CharId = data.Data.Id;
            Hp = data.Data.Hp;
            DefaultHp = data.Data.Hp;
            Attack = data.Data.Attack;
            DefaultAttack = data.Data.Attack;
            NormalSkill = data.Data.NormalSkill;
            blockType = data.GetWeaponBlockType ();
            PassiveSkill.AddRange (data.Data.PassiveSkill);
            
            isLeader = data.Data.IsHero;
            AvatarInfo=data.EquipmentInfo();
            WeaponData = data.GetWeaponData ();
            EquipData = data.GetEquipData ();
            if (WeaponData != null) {
                WeaponEffect Weaponeffect = WeaponData.GetWeaponEffect ();
                MatchSkill = Weaponeffect.MatchSkillId;
                MatchAtkSkill = Weaponeffect.MatchSkillAtkId;
                if (Weaponeffect.PassiveSkillId != 0) {
                    PassiveSkill.Add (Weaponeffect.PassiveSkillId);
                    Debug.Log ("add passiveskill" + PassiveSkill.Count.ToString ());
                }
            }
            CharModelData _ModelData = CharModelDataManager.Instance.GetSafeData (data.Data.ModelId);
            PrefabName = _ModelData.ModelName;
            
            AttackPreTime = _ModelData.AttackPreTime;
            AttackTime = _ModelData.AttackTime;
            HitTime = _ModelData.HitTime;
            ConjureTime = _ModelData.ConjureTime;
            DieTime = _ModelData.DieTime;
            HeavyAttackPreTime = _ModelData.HeavyAttackPreTime;
            HeavyAttackTime = _ModelData.HeavyAttackTime;
            AtkDelayTime = _ModelData.AtkDelayTime;
            HeavyDelayTime = _ModelData.HeavyDelayTime;
            
            DelaySkillSkillTime = _ModelData.Delay_Skill_SkillTime;
            DelaySkillNormalTime = _ModelData.Delay_Skill_NormalTime;
            DelayNormalNormalTime = _ModelData.Delay_Normal_NormalTime;
        }
        
        /// <summary>
        /// Weapon and equipment come from the default item ids through ItemDataManager. AvatarInfo
        /// is never assigned here, so it stays the empty list.
        /// </summary>
        public MateInfo (CharacterData data)
        {
            // load data by charactor data for tutorial or other tool 
            
            CharId = data.Id;
            Hp = data.Hp;
            DefaultHp = data.Hp;
            Attack = data.Attack;
            DefaultAttack = data.Attack;
            NormalSkill = data.NormalSkill;
            blockType = data.BlockType;
            PassiveSkill.AddRange (data.PassiveSkill);
            
            isLeader = data.IsHero;
            
            WeaponData = ItemDataManager.Instance.GetSafeData (data.DefaultWeapon);
            EquipData = ItemDataManager.Instance.GetSafeData (data.DefaultEquip);
            if (WeaponData != null) {
                WeaponEffect _Weaponeffect = WeaponData.GetWeaponEffect ();
                MatchSkill = _Weaponeffect.MatchSkillId;
                MatchAtkSkill = _Weaponeffect.MatchSkillAtkId;
                if (_Weaponeffect.PassiveSkillId != 0) {
                    PassiveSkill.Add (_Weaponeffect.PassiveSkillId);
                    Debug.Log ("add passiveskill" + PassiveSkill.Count.ToString ());
                }
            }
            CharModelData _ModelData = CharModelDataManager.Instance.GetSafeData (data.ModelId);
            PrefabName = _ModelData.ModelName;
            
            AttackPreTime = _ModelData.AttackPreTime;
            AttackTime = _ModelData.AttackTime;
            HitTime = _ModelData.HitTime;
            ConjureTime = _ModelData.ConjureTime;
            DieTime = _ModelData.DieTime;
            HeavyAttackPreTime = _ModelData.HeavyAttackPreTime;
            HeavyAttackTime = _ModelData.HeavyAttackTime;
            AtkDelayTime = _ModelData.AtkDelayTime;
            HeavyDelayTime = _ModelData.HeavyDelayTime;
            
            DelaySkillSkillTime = _ModelData.Delay_Skill_SkillTime;
            DelaySkillNormalTime = _ModelData.Delay_Skill_NormalTime;
            DelayNormalNormalTime = _ModelData.Delay_Normal_NormalTime;
        }
        
        /// <summary>
        /// Builds a mate from a block type alone: the type picks a fixed character id, whose
        /// CharacterData is then loaded. No weapon step runs, so WeaponData keeps its initializer
        /// and MatchSkill and MatchAtkSkill stay 0.
        /// </summary>
        public MateInfo (BlockType type)
        {
            int _CharId = GetPuYoMateCharIdFromBlockType (type);
            CharacterData data = CharacterDataManager.Instance.GetSafeData (_CharId);
            // for puyo only
            CharId = data.Id;
            Hp = data.Hp;
            DefaultHp = data.Hp;
            Attack = data.Attack;
            DefaultAttack = data.Attack;
            NormalSkill = data.NormalSkill;
            blockType = data.BlockType;
            // Assigns data's list itself rather than a copy, so any later change to PassiveSkill
            // also changes that CharacterData's list.
            PassiveSkill = data.PassiveSkill;
            isLeader = data.IsHero;
            //puyo char don't need equip
            EquipData = null;
            CharModelData _ModelData = CharModelDataManager.Instance.GetSafeData (data.ModelId);
            PrefabName = _ModelData.ModelName;
            
            AttackPreTime = _ModelData.AttackPreTime;
            AttackTime = _ModelData.AttackTime;
            HitTime = _ModelData.HitTime;
            ConjureTime = _ModelData.ConjureTime;
            DieTime = _ModelData.DieTime;
            HeavyAttackPreTime = _ModelData.HeavyAttackPreTime;
            HeavyAttackTime = _ModelData.HeavyAttackTime;
            AtkDelayTime = _ModelData.AtkDelayTime;
            HeavyDelayTime = _ModelData.HeavyDelayTime;
            
            DelaySkillSkillTime = _ModelData.Delay_Skill_SkillTime;
            DelaySkillNormalTime = _ModelData.Delay_Skill_NormalTime;
            DelayNormalNormalTime = _ModelData.Delay_Normal_NormalTime;
        }
        
        /// <summary>
        /// Fixed mapping from seven block types to character ids. Any other type returns 0, which
        /// the caller passes to GetSafeData as it is.
        /// </summary>
        int GetPuYoMateCharIdFromBlockType (BlockType type)
        {
            int _Charid = 0;
            switch (type) {
            case BlockType.Warrior:
                _Charid = 66001;
                break;
            case BlockType.Sniper:
                _Charid = 66002;
                break;
            case BlockType.Wizard:
                _Charid = 66003;
                break;
            case BlockType.Healer:
                _Charid = 66004;
                break;
            case BlockType.Supporter:
                _Charid = 66005;
                break;
            case BlockType.Assassin:
                _Charid = 66006;
                break;
            case BlockType.Black:
                _Charid = 66007;
                break;
            }
            
            return _Charid;
        }

    }
    
    /// <summary>
    /// Enemy combatant built only from CharacterData. It adds an active-skill list and carries no
    /// block type, weapon or leader data.
    /// </summary>
    public class EnemyInfo : CharacterInfo
    {
        List<int> activeSkill = new List<int>();
        
        public EnemyInfo(CharacterData data):base()
        {
            CharId = data.Id;
            Hp = data.Hp;
            DefaultHp = data.Hp;
            Attack = data.Attack;
            DefaultAttack = data.Attack;
            NormalSkill = data.NormalSkill;
            // PassiveSkill and ActiveSkill take data's lists by reference, so changes made through
            // this enemy reach the CharacterData's lists too.
            PassiveSkill = data.PassiveSkill;
            ActiveSkill = data.ActiveSkill;
            CharModelData _ModelData = CharModelDataManager.Instance.GetSafeData (data.ModelId);
            PrefabName = _ModelData.ModelName;
            
            AttackPreTime = _ModelData.AttackPreTime;
            AttackTime = _ModelData.AttackTime;
            HitTime = _ModelData.HitTime;
            ConjureTime = _ModelData.ConjureTime;
            DieTime = _ModelData.DieTime;
            HeavyAttackPreTime = _ModelData.HeavyAttackPreTime;
            HeavyAttackTime = _ModelData.HeavyAttackTime;
            AtkDelayTime = _ModelData.AtkDelayTime;
            HeavyDelayTime = _ModelData.HeavyDelayTime;
            
            DelaySkillSkillTime = _ModelData.Delay_Skill_SkillTime;
            DelaySkillNormalTime = _ModelData.Delay_Skill_NormalTime;
            DelayNormalNormalTime = _ModelData.Delay_Normal_NormalTime;
        }
        
        public List<int> ActiveSkill
        {
            get { return activeSkill; }
            set { activeSkill = value; }
        }
    }
    
    /// <summary>
    /// Tracks one-time use of a skill's trigger thresholds. m_SkillTriggered holds one flag per
    /// threshold, and the list-taking constructor sets them all to false. With the parameterless
    /// constructor both lists are empty and no threshold can ever match.
    /// </summary>
    public class SkillUseInfo
    {
        List<int> m_SkillTriggerValue=new List<int>();
        
        List<bool> m_SkillTriggered=new List<bool>();
        
        public SkillUseInfo()
        {
        }
        
        public SkillUseInfo(List<int> triggerValue)
        {
            // Stores the caller's list itself. The flag list must keep the same length, because
            // lookups index the flags by each threshold's position.
            m_SkillTriggerValue=triggerValue;
            for(int i=0;i<m_SkillTriggerValue.Count;i++)
            {
                m_SkillTriggered.Add(false);
            }
        }
        
        /// <summary>
        /// Always returns true and never consults the trigger lists.
        /// </summary>
        public bool IsSkillCanUse
        {
            get
            {
                bool use=true;
                
                return use;
            }
        }
        
        /// <summary>
        /// Scans thresholds in list order and takes the first unused one that triggervalue is at or
        /// below, or exactly equal to when triggervaluemustequal is set. With use set the match is
        /// marked consumed; otherwise the call only checks. With thresholds [50, 30], a value of 40
        /// matches 50; a second call with 40 finds 50 used and 30 too low, so it returns false,
        /// while 20 would still match 30.
        /// </summary>
        public bool IsSkillCanUseByTriggerValue(int triggervalue,bool use,bool triggervaluemustequal = false)
        {
            bool canuse=false;
            
            for(int i=0;i<m_SkillTriggerValue.Count;i++)
            {
                if(!triggervaluemustequal)
                {
                    if(triggervalue<=m_SkillTriggerValue[i])
                    {
                        if(!m_SkillTriggered[i])
                        {
                            canuse=true;
                            if(use)
                            {
                                m_SkillTriggered[i]=true;
                            }
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    if(triggervalue==m_SkillTriggerValue[i])
                    {
                        if(!m_SkillTriggered[i])
                        {
                            canuse=true;
                            if(use)
                            {
                                m_SkillTriggered[i]=true;
                            }
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            return canuse;
        }
        
        /// <summary>
        /// Consumes the first unused threshold at or above triggervalue, the same pick as the
        /// non-exact check with use set, but returns no result. If none qualifies, nothing changes.
        /// </summary>
        public void SetTriggered(int triggervalue)
        {
            for(int i=0;i<m_SkillTriggerValue.Count;i++)
            {
                if(triggervalue<=m_SkillTriggerValue[i])
                {
                    if(!m_SkillTriggered[i])
                    {
                        m_SkillTriggered[i]=true;
                        break;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Countdown that holds a skill id until its step count runs out.
    /// </summary>
    public class DelaySkill
    {
        int m_SkillId;
        int m_Delay;
        public DelaySkill(int skillid,int delayStep)
        {
            m_SkillId=skillid;
            m_Delay=delayStep;
        }
        
        public int SkillId
        {
            get{return m_SkillId;}
        }
        
        public int Delay
        {
            get{return m_Delay;}
        }
        
        /// <summary>
        /// Decrements first and then checks. A delay of 2 gives false on the first call and true on
        /// the second. Later calls keep going below zero and stay true.
        /// </summary>
        public bool RefreshStep()
        {
            m_Delay--;
            return IsTrigger();
        }
        
        /// <summary>
        /// True once the remaining steps are zero or less, so a skill created with a delay of 0 or
        /// below is due before any step.
        /// </summary>
        public bool IsTrigger()
        {
            bool trigger=false;
            if(m_Delay<=0)
            {
                trigger=true;
            }
            return trigger;
        }
    }
    
    /// <summary>
    /// Buff信息
    /// </summary>
    public class BuffUseInfo
    {
        /// <summary>
        /// Set from data.Time in the constructor and independent afterwards, so changing LastTime
        /// leaves Data.Time unchanged.
        /// </summary>
        int m_LastTime;
        
        BattleBuffData m_Data;
        
        BuffEffect m_Buffeffect;
        
        BattleMovePlayer m_Atker;
        
        int m_BuffValue;
        
        /// <summary>
        /// Bundles the attacker, buff data, visual effect and buff value. Only LastTime and
        /// BuffValue can change after construction.
        /// </summary>
        public BuffUseInfo(BattleMovePlayer atker,BattleBuffData data,BuffEffect buffeffect,int buffvalue)
        {
            m_Atker=atker;
            m_Data=data;
            m_LastTime=data.Time;
            m_Buffeffect=buffeffect;
            m_BuffValue=buffvalue;
        }
        
        public int LastTime
        {
            get{return m_LastTime;}
            set{m_LastTime=value;}
        }
        
        public BattleBuffData Data
        {
            get{return m_Data;}
        }
        
        public BuffEffect Buffeffect
        {
            get{return m_Buffeffect;}
        }
        
        public BattleMovePlayer Atker
        {
            get{return m_Atker;}
        }
        
        public int BuffValue
        {
            get{return m_BuffValue;}
            set{m_BuffValue=value;}
        }
    }
    
    /// <summary>
    /// Holds a buff's effect name and the GameObject that shows it, both as plain auto-properties
    /// set by callers.
    /// </summary>
    public class BuffEffect
    {
        public BuffEffect()
        {
            
        }
        
        public string EffectName{get;set;}
        
        public GameObject EffectObject{get;set;}
    }
}
