/*
 * Drives one battle character on top of the CharacterFSM base. Init finds child anchor points and
 * builds default front positions. Update advances timed movement, paces queued damage popups and
 * hides the HP bar when its timer runs out. The other members handle HP, passive-skill readiness,
 * buffs and an optional animal form. Buffs live in m_BuffDataMap: adding one applies its stat
 * change to CharInfo through AddBuffValue, and every removal path undoes it through DelBuffValue,
 * so the list and CharInfo must change together. Init expects m_CharInfo to be set already, and
 * the HP and popup display methods expect SetUI to have supplied a UICharHpController first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using Garvibex.UI;

namespace Garvibex.Battle
{
    /// <summary>
    /// Extends CharacterFSM, whose Trigger* methods, ResetState and Update this class calls to
    /// drive the animation states.
    /// </summary>
    public class BattleCharController : CharacterFSM
    {
        /// <summary>
        /// Point in front of the character; Init creates a child at local (0, 0, 0.8) when none is
        /// assigned.
        /// </summary>
        protected Transform m_CharFront;
        /// <summary>
        /// Anchor for the HP UI, taken in Init from the child named HP_postion.
        /// </summary>
        protected Transform m_CharUIPos;

        //敌方站位坐标
        protected List<Transform> m_EnemyFrontPos = new List<Transform>();

        //武器与受击点
        private GameObject m_CharWeaponPos;
        /// <summary>
        /// Found in Init by the CharHitPos tag; when no child has that tag it stays null, and
        /// ShowHitEffect falls back to ShowEffect at the root.
        /// </summary>
        private GameObject m_CharHitPos;

        //角色属性信息
        protected CharacterInfo m_CharInfo;

        protected bool m_IsInit = false;

        //死亡状态
        protected bool m_IsDead = false;

        //职业分组状态 敌方我方
        protected CharacterGroup m_Group;

        //战场坐标
        private Coordinate m_BattlePos = Coordinate.Default;

        //角色当前Hp
        protected int m_currentHp;

        /// <summary>
        /// Set by SetUI and cleared by DestroySelf after despawning it; HpShowUI, ShowHpUI and
        /// ShowDamage all read through it.
        /// </summary>
        protected UICharHpController m_UIController;

        //被动技能冷却状态
        protected Dictionary<int, SkillUseInfo> m_PassiveSkillCdMap = new Dictionary<int, SkillUseInfo>();

        //buff状态
        protected List<BuffUseInfo> m_BuffDataMap = new List<BuffUseInfo>();

        /// <summary>
        /// Valid after Init, which creates a default front point when none was assigned.
        /// </summary>
        public Vector3 CharFrontPos { get { return m_CharFront.position; } }

        /// <summary>
        /// After Init this holds three default slots unless it was filled beforehand; the field
        /// itself is returned, so callers see and can change the live list.
        /// </summary>
        public List<Transform> EnemyFrontPos { get { return m_EnemyFrontPos; } }

        public Transform CharUIPos { get { return m_CharUIPos; } }

        public CharacterInfo CharInfo { get { return m_CharInfo; } }

        public bool IsInit { get { return m_IsInit; } }

        public bool IsDead { get { return m_IsDead; } }

        public CharacterGroup CharGroup { get { return m_Group; } }

        public Coordinate BattlePos { get { return m_BattlePos; } }

        //角色当前Hp
        public int CurrentHp { get { return m_currentHp; } }

        //Hp显示的UI
        protected Slider HpShowUI { get { return m_UIController.m_HpUI; } }

        public UICharHpController UIController { get { return m_UIController; } }

        //当前Hp百分比
        private float m_HpPercent { get { return (float)m_currentHp / CharInfo.Hp; } }

        public GameObject CharWeaponPos { get { return m_CharWeaponPos; } }

        public GameObject CharHitPos { get { return m_CharHitPos; } }

        //Hp显示计时器
        private bool m_IsInDamageShow = false;
        /// <summary>
        /// Damage popups are paced: after one is shown, m_IsInDamageShow blocks the next until
        /// m_DamageShowTimer reaches m_DamageShowOffsetTime.
        /// </summary>
        private float m_DamageShowTimer = 0;

        private bool m_StartShowHp = false;
        /// <summary>
        /// Seconds left before Update hides the HP bar; ShowHpUI(true) resets it to 2.
        /// </summary>
        private float m_HpShowTimer = 0;

        /// <summary>
        /// Marks the character dead, which stops HpShow and ChangeHpShow from touching the slider,
        /// and removes every buff, reverting its stat change and despawning its effect object.
        /// </summary>
        public override void InitDieState()
        {
            m_IsDead = true;

            DelAllBuff();
        }

        /// <summary>
        /// Resets the character for a battle slot and may be called again: anchors already found,
        /// the front point and filled enemy slots are kept rather than recreated.
        /// </summary>
        public void Init(Coordinate battlepos)
        {
            ResetState();
            TriggerIdle();

            DelAllBuff();

            // Drops popups queued from earlier use so none of them appear after the reset.
            m_DamageShow.Clear();

            // Cancels any move in progress; the character stays wherever it currently is.
            m_IsInMove = false;
            m_IsDead = false;
            m_StartShowHp = false;

            //处理角色坐标引用
            bool getScaleTrans = false;
            // Collects this object's transform and the transforms of its active descendants.
            var trans = gameObject.GetComponentsInChildren<Transform>();
            // Walks backward and stops before index 0, so this object's own transform is never
            // tested. Each field is filled only while still null, so the match latest in the array
            // wins, and references kept from an earlier Init are not replaced.
            for (int i = trans.Length - 1; i > 0; i--)
            {
                //获取完成则退出
                if (m_CharWeaponPos != null
                    && m_CharHitPos != null
                    && m_CharUIPos != null
                    && getScaleTrans)
                {
                    // Early exit once all four anchors are known.
                    break;
                }

                var tempTransform = trans[i];
                string temp_name = tempTransform.name;
                // The chain is else-if, so one transform fills at most one anchor.
                if (m_CharWeaponPos == null && tempTransform.CompareTag("CharWeapon"))
                {
                    m_CharWeaponPos = tempTransform.gameObject;
                }
                else if (m_CharHitPos == null && tempTransform.CompareTag("CharHitPos"))
                {
                    m_CharHitPos = tempTransform.gameObject;
                }
                else if (m_CharUIPos == null && temp_name == "HP_postion")
                {
                    m_CharUIPos = tempTransform;
                }
                else if (!getScaleTrans && temp_name == "EffectScale")
                {
                    // EffectScale is read again on every Init because getScaleTrans is local; it
                    // sizes effects in ShowEffect and BuffEffectShow.
                    getScaleTrans = true;
                    m_EffectScale = tempTransform.localScale;
                }
            }

            //使用默认角色前方坐标
            if (m_CharFront == null)
            {
                // Default front point 0.8 units ahead along local z, parented to the character so
                // it follows it.
                var TempCharFront = new GameObject();
                TempCharFront.transform.SetParent(transform);
                TempCharFront.transform.localPosition = new Vector3(0f, 0f, 0.8f);
                TempCharFront.transform.localEulerAngles = Vector3.zero;

                TempCharFront.name = "CharFront";
                m_CharFront = TempCharFront.transform;
            }

            //使用默认敌方角色坐标
            if(m_EnemyFrontPos.Count == 0)
            {
                // Three default enemy slots at local offsets (0.63, 0, 0.75), (1.32, 0, 0.55) and
                // (1.32, 0, 0.2), added in that order so index 0 is frontY1.
                var TempFrontPosY1 = new GameObject();
                TempFrontPosY1.transform.SetParent(transform);
                TempFrontPosY1.transform.localPosition = new Vector3(0.63f, 0f, 0.75f);
                TempFrontPosY1.transform.localEulerAngles = Vector3.zero;

                TempFrontPosY1.name = "frontY1";
                m_EnemyFrontPos.Add(TempFrontPosY1.transform);

                var TempFrontPosY2 = new GameObject();
                TempFrontPosY2.transform.SetParent(transform);
                TempFrontPosY2.transform.localPosition = new Vector3(1.32f, 0f, 0.55f);
                TempFrontPosY2.transform.localEulerAngles = Vector3.zero;

                TempFrontPosY2.name = "frontY2";
                m_EnemyFrontPos.Add(TempFrontPosY2.transform);

                var TempFrontPosY3 = new GameObject();
                TempFrontPosY3.transform.SetParent(transform);
                TempFrontPosY3.transform.localPosition = new Vector3(1.32f, 0f, 0.2f);
                TempFrontPosY3.transform.localEulerAngles = Vector3.zero;

                TempFrontPosY3.name = "frontY3";
                m_EnemyFrontPos.Add(TempFrontPosY3.transform);
            }

            m_BattlePos = battlepos;

            // Every passive skill becomes ready again with a fresh SkillUseInfo.
            ResetPassiveSkillCdMap();
        }

        //角色移动
        private bool m_IsInMove = false;
        private float m_MoveTimer = 0;
        private float m_MoveDuration = 0;

        private Vector3 m_MoveTarget = new Vector3();
        private Vector3 m_MoveFrom = new Vector3();

        /// <summary>
        /// Runs the move interpolation, the popup pacing and the HP bar countdown, in that order,
        /// then the base update.
        /// </summary>
        public override void Update()
        {
            if(m_IsInMove)
            {
                m_MoveTimer += Time.deltaTime;
                // Linear progress: with duration 0.5 and 0.25 s elapsed, percent is 0.5 and the
                // character sits midway between m_MoveFrom and m_MoveTarget.
                float percent = m_MoveTimer / m_MoveDuration;
                Vector3 moveposion = new Vector3();
                // At or past 1 the character snaps exactly to the target and the move ends, so
                // overshoot in a long frame never carries it past the target.
                if (percent >= 1)
                {
                    moveposion = m_MoveTarget;
                    m_IsInMove = false;
                }
                else
                {
                    moveposion = Vector3.Lerp(m_MoveFrom, m_MoveTarget, percent);
                }
                transform.position = moveposion;
            }

            // While a popup's spacing window is open, nothing is dequeued; once it closes, the
            // next frame dequeues one. Three hits queued together therefore appear about 0.2 s
            // apart rather than all at once.
            if(m_IsInDamageShow)
            {
                m_DamageShowTimer += Time.deltaTime;
                if(m_DamageShowTimer >= m_DamageShowOffsetTime)
                {
                    m_IsInDamageShow = false;
                    m_DamageShowTimer = 0f;
                }
            }
            else
            {
                ShowDamage();
            }

            if (m_StartShowHp)
            {
                m_HpShowTimer -= Time.deltaTime;
                // ShowHpUI(false) clears m_StartShowHp, so this branch hides the bar only once per
                // display.
                if (m_HpShowTimer < 0f)
                {
                    ShowHpUI(false);
                }
            }

            base.Update();
        }

        public void ChangePlayerGroup(CharacterGroup group)
        {
            m_Group = group;
        }

        /// <summary>
        /// Starts a timed straight-line move from the current position, which Update interpolates
        /// to target over duration seconds. HeavyRun and MoveBack fire their own animation
        /// triggers; any other runtype plays the normal run.
        /// </summary>
        public void MoveTo(Vector3 target, float duration, CharActionType runtype)
        {
            var from = transform.position;
            m_MoveFrom = from;
            m_MoveTarget = new Vector3(target.x, target.y, target.z);
            m_MoveDuration = duration;
            m_MoveTimer = 0;

            if(runtype == CharActionType.HeavyRun)
            {
                TriggerHeavyRun();
            }
            else if(runtype == CharActionType.MoveBack)
            {
                TriggerMoveBack();
            }
            else
            {
                TriggerRun();
            }

            // Set last, so Update starts interpolating on its next call with fresh from, target
            // and timer values.
            m_IsInMove = true;
        }

        /// <summary>
        /// Rebuilds the ready map keyed by passive skill id; an id repeated in PassiveSkill
        /// collapses into one entry.
        /// </summary>
        protected void ResetPassiveSkillCdMap()
        {
            m_PassiveSkillCdMap.Clear();
            for (int i = 0; i < m_CharInfo.PassiveSkill.Count; i++)
            {
                var skill = new SkillUseInfo();

                m_PassiveSkillCdMap[m_CharInfo.PassiveSkill[i]] = skill;
            }
        }
        
        /// <summary>
        /// Empty hook for subclasses, called at the end of a turn.
        /// </summary>
        public virtual void EndTurn()
        {

        }

        /// <summary>
        /// Disappearing removes the character entirely instead of entering a state.
        /// </summary>
        public override void TriggerDisappear()
        {
            DestroySelf();
        }

        /// <summary>
        /// Returns the pet, the HP UI and this object to AssetManager; nothing is despawned when no
        /// AssetManager instance exists. The UI object is renamed before it is despawned, and its
        /// field and the pet field are nulled, so a second call skips them.
        /// </summary>
        public void DestroySelf()
        {
            if (PelviRio.Singleton<AssetManager>.Instance != null)
            {
                if(m_PetFSM != null)
                {
                    PelviRio.Singleton<AssetManager>.Instance.DeSpawn(m_PetFSM.gameObject);
                    m_PetFSM = null;
                }
                
                if(m_UIController != null)
                {
                    m_UIController.gameObject.name = "Battle_HpShow";
                    PelviRio.Singleton<AssetManager>.Instance.DeSpawn(m_UIController.gameObject);
                    m_UIController = null;
                }

                // Unity's overloaded comparison makes this false once the object has been
                // destroyed, so a destroyed object is not passed to DeSpawn.
                if(this != null)
                {
                    PelviRio.Singleton<AssetManager>.Instance.DeSpawn(gameObject);
                }
            }
        }

        /// <summary>
        /// 是否是触发死亡，死亡动画结束回调播放
        /// </summary>
        /// <returns></returns>
        public virtual bool IsTriggerDead()
        {
            // The base class never reports a triggered death.
            return false;
        }

        /// <summary>
        /// Must be called before any HP or popup display, because those methods dereference
        /// m_UIController.
        /// </summary>
        public virtual void SetUI(UICharHpController uicontroller)
        {
            m_UIController = uicontroller;
        }

        public void SetUIBattleCamera(Camera battlecamera)
        {
            if(m_UIController != null)
            {
                m_UIController.SetBattleCamera(battlecamera);
            }
        }

        public void ResetUIPos()
        {
            if (m_UIController != null)
            {
                m_UIController.ResetUIPos();
            }
        }

        /// <summary>
        /// The base version ignores Damage and returns m_currentHp unchanged.
        /// </summary>
        public virtual int GetDamage(int Damage)
        {
            return m_currentHp;
        }

        /// <summary>
        /// Adds the heal, caps the result at max HP and returns the HP actually gained: with max
        /// 100, current 90 and a heal of 25, current becomes 100 and the method returns 10.
        /// </summary>
        public int GetHeal(int Healvalue)
        {
            int heal = 0;
            int oldHp = m_currentHp;
            m_currentHp += Healvalue;
            m_currentHp = m_currentHp > CharInfo.Hp ? CharInfo.Hp : m_currentHp;
            heal = m_currentHp - oldHp;
            return heal;
        }

        public virtual void UpdateHp()
        {
            // Negative HP is shown as an empty bar.
            int hp = CurrentHp > 0 ? CurrentHp : 0;
            HpShow(hp);
        }

        /// <summary>
        /// Writes showhp to the slider as a fraction of max HP, skipping the write when the value
        /// is unchanged; a dead character keeps its last bar.
        /// </summary>
        public virtual void HpShow(int showhp)
        {
            if (!IsDead)
            {
                //显示HP
                float hpprecent = (float)showhp / CharInfo.Hp;
                if(hpprecent != HpShowUI.value)
                {
                    HpShowUI.value = hpprecent;
                }
            }
        }

        /// <summary>
        /// Shifts the bar by changehp relative to max HP instead of setting it, clamped to 0..1:
        /// with max 200 and the bar at 0.5, a changehp of -50 gives 0.25.
        /// </summary>
        public virtual void ChangeHpShow(int changehp)
        {
            if (!IsDead)
            {
                //显示HP
                float hpprecent = (float)changehp / CharInfo.Hp;
                float showhp = HpShowUI.value + hpprecent;
                showhp = showhp < 0f ? 0f : showhp;
                showhp = showhp > 1f ? 1f : showhp;
                HpShowUI.value = showhp;
            }
        }

        /// <summary>
        /// Shows or hides the HP UI. Showing starts a 2-second countdown that Update uses to hide
        /// it again, and showing once more restarts the countdown.
        /// </summary>
        public void ShowHpUI(bool show)
        {
            m_StartShowHp = show;

            m_UIController.ShowUI(show);
            if(show)
            {
                m_HpShowTimer = 2f;
            }
        }

        /// <summary>
        /// Queues the popup; Update shows queued popups one at a time, oldest first.
        /// </summary>
        public void AddDamageShow(DamageShow damage)
        {
            m_DamageShow.Enqueue(damage);
        }

        /// <summary>
        /// Pending popups in arrival order; Init clears it.
        /// </summary>
        private Queue<DamageShow> m_DamageShow = new Queue<DamageShow>();
        /// <summary>
        /// Seconds between two popups.
        /// </summary>
        private float m_DamageShowOffsetTime = 0.2f;
        /// <summary>
        /// Shows the oldest popup and opens the spacing window; with an empty queue it does nothing
        /// and no window opens.
        /// </summary>
        private void ShowDamage()
        {
            if(m_DamageShow.Count > 0)
            {
                DamageShow damage = m_DamageShow.Dequeue();

                m_UIController.ShowDamage(damage);

                m_IsInDamageShow = true;
            }
        }

        public virtual void RefreshCharState()
        {
            
        }

        //特效相关
        private Vector3 m_EffectScale = Vector3.one;
        /// <summary>
        /// Spawns the effect at the character's root position and rotation, scaled by the
        /// EffectScale read in Init.
        /// </summary>
        public void ShowEffect(int effectId)
        {
            ParticleFactory.CreatParticle(effectId, null, transform.position, transform.eulerAngles, m_EffectScale, true);
        }

        /// <summary>
        /// 调用武器特效使用放武器的位置
        /// </summary>
        /// <param name="effectId"></param>
        public void ShowWeaponEffect(int effectId)
        {
            // Uses the pose of the CharWeapon anchor and passes no scale; it needs a child tagged
            // CharWeapon to have been found in Init.
            ParticleFactory.CreatParticle(effectId, null, m_CharWeaponPos.transform.position, m_CharWeaponPos.transform.eulerAngles, true);
        }

        /// <summary>
        /// 调用特效为受击特效时使用受击点
        /// </summary>
        /// <param name="effectId"></param>
        public void ShowHitEffect(int effectId, SkillHitPos pos)
        {
            // The hit anchor is used only when it is requested and was found; otherwise the effect
            // goes to the root through ShowEffect.
            if(pos == SkillHitPos.HitPos
                && m_CharHitPos != null)
            {
                ParticleFactory.CreatParticle(effectId, null, m_CharHitPos.transform.position, m_CharHitPos.transform.eulerAngles, true);
            }
            else
            {
                ShowEffect(effectId);
            }
        }

        #region 被动技能
        /// <summary>
        ///    寻找当前可用的对应的被动 
        /// </summary>
        /// <returns></returns>
        public List<int> FindIfPassiveSkillUse(SkillTriggerType type)
        {
            // Returns the ids of all ready passives whose trigger type matches, in dictionary
            // enumeration order, or an empty list when none match; each id is looked up through
            // SkillDataManager.
            List<int> idlist = new List<int>();
            foreach(KeyValuePair<int, SkillUseInfo> pairInfo in m_PassiveSkillCdMap)
            {
                if(pairInfo.Value.IsSkillCanUse)
                {
                    var data = SkillDataManager.Instance.GetSafeData(pairInfo.Key);
                    if(data.TriggerType == type)
                    {
                        idlist.Add(pairInfo.Key);
                    }
                }
            }
            return idlist;
        }

        /// <summary>
        /// 使用冷却了的技能，查找对应类型的技能
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public SkillData FindPassiveSkillByType(SkillType type)
        {
            // Returns the first ready passive whose skill type matches, or null when none does.
            var skillData = null as SkillData;
            foreach (KeyValuePair<int, SkillUseInfo> pairInfo in m_PassiveSkillCdMap)
            {
                if (pairInfo.Value.IsSkillCanUse)
                {
                    var data = SkillDataManager.Instance.GetSafeData(pairInfo.Key);
                    if (data.Type == type)
                    {
                        skillData = data;
                        break;
                    }
                }
            }
            return skillData;
        }
        #endregion

        /// <summary>
        /// 免伤技能，目前只有一种模式，使用百分比血量触发
        /// </summary>
        /// <param name="data"></param>
        public bool FindIfDamageReductionTrigger(SkillData data)
        {
            // Only mode 1 exists: it triggers when current HP as a percentage is at or below
            // TypeArg3. With 30 of 100 HP the percentage is 30, so a TypeArg3 of "40" triggers and
            // "20" does not. int.Parse throws a FormatException when TypeArg3 is not an integer
            // string.
            bool trigger = false;
            if (data.TypeArg2 == 1 
                && m_HpPercent * 100f <= int.Parse(data.TypeArg3))
            {
                trigger = true;
            }

            return trigger;
        }

        public virtual bool IsPlayerHadSkill()
        {
            // The base class reports no skill.
            return false;
        }

        #region Buff管理操作
        /// <summary>
        /// 角色将buff应用的时候，增加当前角色下的buff状态
        /// 寻找是否有相同buff的是否存在
        /// </summary>
        /// <param name="buff"></param>
        public void AddBuff(BuffUseInfo buff)
        {
            // A buff with the same Data.Id is refreshed rather than stacked, so its stat change is
            // not applied a second time.
            var samebuff = FindSameBuffHad(buff);
            if(samebuff == null)
            {
                m_BuffDataMap.Add(buff);
                AddBuffValue(buff);
            }
            else
            {
                // A LastTime of -1 marks a permanent buff, which CheckBuffTime never counts down,
                // so only timed buffs take the new duration.
                if (samebuff.LastTime != -1)
                {
                    samebuff.LastTime = buff.LastTime;
                }
                // For UnDamage the value is the number of blocks left (see UseBuffByType), so
                // reapplying the buff resets that count.
                if(samebuff.Data.Type == BattleBuffType.UnDamage)
                {
                    samebuff.BuffValue = buff.BuffValue;
                }
            }
        }

        /// <summary>
        /// Scans the whole list without stopping, so when several entries share the id the last one
        /// is returned; returns null when none matches.
        /// </summary>
        private BuffUseInfo FindSameBuffHad(BuffUseInfo buff)
        {
            BuffUseInfo result = null;

            for(int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if(m_BuffDataMap[i].Data.Id == buff.Data.Id)
                {
                    result = m_BuffDataMap[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the strongest buff-driven animation state; it does not switch back to idle when
        /// no such buff remains.
        /// </summary>
        public void RefreshBuffShow()
        {
            RefreshCharFSMState();
            //有眩晕等状态时角色的动画显示
            //直接刷新角色当前的动作，而非切换角色的状态，在角色的状态状态里面刷新动画，在触发动画更新的时候同样触发
            //动画播放，当切换相同动作的时候，不错切动画， 添加搜索类型最大的状态执行
        }

        private void RefreshCharFSMState()
        {
            // Picks the highest numeric BuffCharState among active buffs, starting from 0, so an
            // empty list matches no case.
            int stateid = 0;
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if ((int)m_BuffDataMap[i].Data.CharState > stateid)
                {
                    stateid = (int)m_BuffDataMap[i].Data.CharState;
                }
            }
            // Stun fires the vertigo trigger and Stop the fall-down trigger; every other value
            // leaves the current animation alone.
            switch ((BuffCharState)stateid)
            {
                case BuffCharState.Stun:
                    TriggerVertigo();
                    break;
                case BuffCharState.Stop:
                    TriggerFallDown();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 是否存在对应的buff状态
        /// </summary>
        /// <returns></returns>
        public bool IsPlayerInIdleState()
        {
            // True when no buff carries a CharState above 0.
            var result = true;
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if ((int)m_BuffDataMap[i].Data.CharState > 0)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
        
        /// <summary>
        /// 对玩家身上的buff同步时间
        /// 在回合添加的时候都会触发
        /// 会需要按照正常结算buff来计算
        /// </summary>
        public void CheckBuffTime()
        {
            // Each timed buff loses one from LastTime and is removed when it reaches 0, so a buff
            // with LastTime 2 goes on the second call; permanent buffs (-1) are skipped. Expired
            // buffs are collected first and removed afterwards, so the indexes of the countdown
            // loop stay valid.
            List<BuffUseInfo> DelBuffList = new List<BuffUseInfo>();
            for(int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if(m_BuffDataMap[i].LastTime != -1)
                {
                    m_BuffDataMap[i].LastTime--;
                    if(m_BuffDataMap[i].LastTime == 0)
                    {
                        DelBuffList.Add(m_BuffDataMap[i]);
                    }
                }
            }
            for(int i = 0; i < DelBuffList.Count; i++)
            {
                DelBuff(DelBuffList[i]);
            }

            // Refreshes the animation because an expired buff may have been a stun or a stop.
            RefreshBuffShow();
        }

        /// <summary>
        /// 获取对应的检测时间的buff，统一执行
        /// </summary>
        /// <param name="checkTime"></param>
        /// <returns></returns>
        public List<BuffUseInfo> FindBuffCheck(BuffCheckTime checkTime)
        {
            // Returns every buff whose CheckTime matches, in list order, or an empty list when
            // none does.
            List<BuffUseInfo> infoList = new List<BuffUseInfo>();
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if(m_BuffDataMap[i].Data.CheckTime == checkTime)
                {
                    infoList.Add(m_BuffDataMap[i]);
                }
            }
            return infoList;
        }

        /// <summary>
        /// 统一添加的Buff的触发特效
        /// </summary>
        /// <param name="buff"></param>
        public void DoBuffEffect(List<BuffUseInfo> buff)
        {
            // Plays each buff's trigger effect at the character's root.
            for (int i = 0; i < buff.Count; i++)
            {
                ShowEffect(buff[i].Data.BuffTriggerEffect);
            }
        }

        /// <summary>
        /// 检测当前buff是否还有剩余的次数，次数为0时直接删除，可以是多个buff使用，使用第一个发现的buff的使用
        /// </summary>
        /// <param name="type"></param>
        public void UseBuffByType(BattleBuffType type)
        {
            // Only UnDamage uses charges; other types are ignored. The first UnDamage buff found
            // loses one charge and is removed at 0 or below, so a BuffValue of 3 absorbs three
            // calls. The loop breaks right after, so the removal does not disturb the iteration.
            if(type == BattleBuffType.UnDamage)
            {
                for(int i = 0; i < m_BuffDataMap.Count; i++)
                {
                    if(m_BuffDataMap[i].Data.Type == type)
                    {
                        m_BuffDataMap[i].BuffValue--;
                        if (m_BuffDataMap[i].BuffValue <= 0)
                        {
                            DelBuff(m_BuffDataMap[i]);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the buff, then despawns its effect object only if no remaining buff uses the
        /// same effect name, then reverts its stat change. Removal must come first; otherwise
        /// FindEffectUsed would find this very buff and the object would never be despawned.
        /// </summary>
        private void DelBuff(BuffUseInfo userInfo)
        {
            var buffeffect = userInfo.Buffeffect;

            m_BuffDataMap.Remove(userInfo);
            if(buffeffect != null
                && FindEffectUsed(buffeffect.EffectName) == null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(buffeffect.EffectObject);
            }

            DelBuffValue(userInfo);
        }

        /// <summary>
        /// Unlike DelBuff, this despawns every effect object without checking whether another buff
        /// shares it, reverts every stat change and then empties the list.
        /// </summary>
        protected void DelAllBuff()
        {
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if (m_BuffDataMap[i].Buffeffect != null && m_BuffDataMap[i].Buffeffect.EffectObject != null)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(m_BuffDataMap[i].Buffeffect.EffectObject);
                }
                DelBuffValue(m_BuffDataMap[i]);
            }

            m_BuffDataMap.Clear();
        }

        /// <summary>
        /// 清除所有的debuff的状态
        /// </summary>
        /// <returns></returns>
        public List<GameObject> ClearAllDeBuff()
        {
            // Matching debuffs are collected first and removed afterwards, so the removals do not
            // shift the scan.
            List<BuffUseInfo> tempList = new List<BuffUseInfo>();
            List<GameObject> tempeffects = new List<GameObject>();
            for(int i = 0; i < m_BuffDataMap.Count; i++)
            {
                var tempinfo = m_BuffDataMap[i];
                if (IsDebuff(tempinfo))
                {
                    tempList.Add(tempinfo);
                }
            }
            for(int i = 0; i < tempList.Count; i++)
            {
                m_BuffDataMap.Remove(tempList[i]);
                DelBuffValue(tempList[i]);
                // Effect objects are not despawned here; those no longer used by any remaining
                // buff are returned to the caller instead, and the animation is not refreshed.
                if(tempList[i].Buffeffect != null
                    && FindEffectUsed(tempList[i].Buffeffect.EffectName) == null)
                {
                    tempeffects.Add(tempList[i].Buffeffect.EffectObject);
                }
            }

            return tempeffects;
        }

        /// <summary>
        /// 清除角色的对应的debuff状态
        /// </summary>
        /// <param name="buffid"></param>
        public void ClearDebuff(int buffid)
        {
            // Deletes buffs with this id through DelBuff, then refreshes the animation.
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if (m_BuffDataMap[i].Data.Id == buffid)
                {
                    DelBuff(m_BuffDataMap[i]);
                }
            }
            RefreshBuffShow();
        }

        /// <summary>
        /// Attaches a buff effect to the character's root with zero local offset and rotation and
        /// the EffectScale read in Init, then activates it.
        /// </summary>
        public void BuffEffectShow(GameObject buffobj)
        {
            buffobj.transform.SetParent(transform);
            buffobj.transform.localPosition = Vector3.zero;
            buffobj.transform.localEulerAngles = Vector3.zero;
            buffobj.transform.localScale = m_EffectScale;
            buffobj.SetActive(true);
        }

        public BuffEffect FindEffectUsed(string effectName)
        {
            // Returns the effect of the first buff whose effect has this name, or null; a null
            // name always returns null.
            var result = null as BuffEffect;
            if (effectName != null)
            {
                for (int i = 0; i < m_BuffDataMap.Count; i++)
                {
                    if (m_BuffDataMap[i].Buffeffect != null
                        && m_BuffDataMap[i].Buffeffect.EffectName == effectName)
                    {
                        result = m_BuffDataMap[i].Buffeffect;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Applies a new buff's stat change to CharInfo, and DelBuffValue reverses it.
        /// QualityDouble multiplies: with DefaultHp 100, Hp 100, current HP 80, DefaultAttack 10
        /// and BuffValue 2, Hp becomes 200, current HP 160 and Attack rises by 10.
        /// </summary>
        private void AddBuffValue(BuffUseInfo info)
        {
            switch(info.Data.Type)
            {
                case BattleBuffType.AtkChange:
                    CharInfo.Attack = CharInfo.Attack + info.BuffValue;
                    break;
                // DefChange changes no stat here.
                case BattleBuffType.DefChange:
                    break;
                case BattleBuffType.MaxHpChange:
                    CharInfo.Hp = CharInfo.Hp + info.BuffValue;
                    // If max HP drops, current HP is clamped down to it.
                    if (m_currentHp > CharInfo.Hp)
                        m_currentHp = CharInfo.Hp;
                    break;
                case BattleBuffType.QualityDouble:
                    CharInfo.Hp = CharInfo.Hp + CharInfo.DefaultHp * (info.BuffValue - 1);
                    m_currentHp = m_currentHp * info.BuffValue;
                    CharInfo.Attack = CharInfo.Attack + CharInfo.DefaultAttack * (info.BuffValue - 1);
                    break;

                // MoveLimit has no stat to change and calls the subclass hook instead.
                case BattleBuffType.MoveLimit:
                    MoveLimitStateRefresh();
                    break;
            }
        }

        public virtual void MoveLimitStateRefresh()
        {

        }

        /// <summary>
        /// Reverses AddBuffValue. Removing the QualityDouble buff from that example drops Hp back
        /// to 100 and clamps current HP from 160 to 100; current HP is not divided back. MoveLimit
        /// has no case here, so removing it calls no hook.
        /// </summary>
        private void DelBuffValue(BuffUseInfo info)
        {
            switch(info.Data.Type)
            {
                case BattleBuffType.AtkChange:
                    CharInfo.Attack = CharInfo.Attack - info.BuffValue;
                    break;
                case BattleBuffType.DefChange:
                    break;
                case BattleBuffType.MaxHpChange:
                    CharInfo.Hp = CharInfo.Hp - info.BuffValue;
                    if (m_currentHp > CharInfo.Hp)
                        m_currentHp = CharInfo.Hp;
                    break;
                case BattleBuffType.QualityDouble:
                    CharInfo.Hp = CharInfo.Hp - CharInfo.DefaultHp * (info.BuffValue - 1);
                    if (m_currentHp > CharInfo.Hp)
                        m_currentHp = CharInfo.Hp;
                    CharInfo.Attack = CharInfo.Attack - CharInfo.DefaultAttack * (info.BuffValue - 1);
                    break;
            }
        }

        /// <summary>
        /// False while any MoveLimit buff is active.
        /// </summary>
        public bool IsPlayerCanMove
        {
            get
            {
                var result = true;
                for (int i = 0; i < m_BuffDataMap.Count; i++)
                {
                    if (m_BuffDataMap[i].Data.Type ==  BattleBuffType.MoveLimit)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Damage, MoveLimit and Mock always count as debuffs. Attack, defence and max HP changes
        /// count only when their value is negative. All other types, including UnDamage and
        /// QualityDouble, never count.
        /// </summary>
        private bool IsDebuff(BuffUseInfo info)
        {
            bool isdebuff = false;
            switch (info.Data.Type)
            {
                case BattleBuffType.Damage:
                case BattleBuffType.MoveLimit:
                case BattleBuffType.Mock:
                    isdebuff = true;
                    break;
                case BattleBuffType.AtkChange:
                case BattleBuffType.DefChange:
                case BattleBuffType.MaxHpChange:
                    if (info.BuffValue < 0)
                    {
                        isdebuff = true;
                    }
                    break;
            }

            return isdebuff;
        }

        /// <summary>
        /// Returns the attacker of a Mock buff, skipping buffs whose attacker has no controller and
        /// Mate attackers whose controller is dead. The loop does not stop at a match, so the last
        /// qualifying buff wins; returns null when none qualifies.
        /// </summary>
        public BattleMovePlayer FindMockPlayer()
        {
            BattleMovePlayer player = null;
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if (m_BuffDataMap[i].Data.Type == BattleBuffType.Mock
                    && m_BuffDataMap[i].Atker.Controller != null)
                {
                    if (m_BuffDataMap[i].Atker.Controller.CharGroup == CharacterGroup.Mate)
                    {
                        var matectrl = m_BuffDataMap[i].Atker.Controller as MateController;
                        if(!matectrl.IsDead)
                        {
                            player = m_BuffDataMap[i].Atker;
                        }
                    }
                    else
                    {
                        player = m_BuffDataMap[i].Atker;
                    }
                }
            }
            return player;
        }

        /// <summary>
        /// Any UnDamage buff reduces the damage to 0; no charge is consumed here, because
        /// UseBuffByType is what decrements the charges.
        /// </summary>
        public int FixDamageWithBuff(int value)
        {
            var damagevalue = value;
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if (m_BuffDataMap[i].Data.Type == BattleBuffType.UnDamage)
                {
                    damagevalue = 0;
                    break;
                }
            }
            return damagevalue;
        }

        /// <summary>
        /// True if at least one active buff has this type.
        /// </summary>
        public bool IsHaveBuffByType(BattleBuffType type)
        {
            bool ishad = false;
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if (m_BuffDataMap[i].Data.Type == type)
                {
                    ishad = true;
                    break;
                }
            }
            return ishad;
        }
        #endregion

        #region 角色与动物的相关
        public AnimalFSM PetFSM
        {
            get { return m_PetFSM; }
        }

        private AnimalFSM m_PetFSM = null;
        /// <summary>
        /// Plays effect 40007 at the character and swaps which object is visible. Going to pet
        /// form, the pet is created or reused and shown while this object is hidden; if creation
        /// fails, nothing is toggled. Going back, the pet is hidden if it exists and this object is
        /// shown.
        /// </summary>
        public void ChangeToPet(bool topet)
        {
            ParticleFactory.CreatParticle(40007, null, transform.position, Vector3.zero, true);

            if(topet)
            {
                if(CreatPetFSM())
                {
                    m_PetFSM.gameObject.SetActive(true);
                    gameObject.SetActive(false);
                }
            }
            else
            {
                if (m_PetFSM != null)
                {
                    m_PetFSM.gameObject.SetActive(false);
                }
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Creates the animal form once and reuses it afterwards, returning true in both cases; it
        /// returns false only when loading CharInfo.AnimalPrefabName gives null.
        /// </summary>
        public bool CreatPetFSM()
        {
            bool success = false;
            if(m_PetFSM == null)
            {
                var AnimalObj = Singleton<AssetManager>.Instance.LoadInstance(CharInfo.AnimalPrefabName);
                if (AnimalObj!= null)
                {
                    //首先要调整下美娜与动物的位置
                    AnimalObj.SetActive(false);
                    // Kept inactive and placed as a sibling at the same position and rotation, so
                    // toggling in ChangeToPet swaps the two in place.
                    AnimalObj.transform.SetParent(transform.parent);
                    AnimalObj.transform.position = transform.position;
                    AnimalObj.transform.rotation = transform.rotation;

                    // Adds AnimalFSM to the loaded object and fetches it back to store in
                    // m_PetFSM.
                    AnimalObj.AddComponent<AnimalFSM>();
                    m_PetFSM = AnimalObj.GetComponent<AnimalFSM>();
                    success = true;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// 重新设置动物的动作
        /// </summary>
        public void ResetPetPos()
        {
            // Moves the pet back under the same parent and onto this character's position and
            // rotation.
            if (m_PetFSM != null)
            {
                m_PetFSM.transform.SetParent(transform.parent);
                m_PetFSM.transform.position = transform.position;
                m_PetFSM.transform.rotation = transform.rotation;
            }
        }

        /// <summary>
        /// 动物延迟触发动作
        /// </summary>
        /// <param name="delaytime"></param>
        public void AnimalDelayIdle(float delaytime)
        {
            // Schedules the idle trigger after delaytime seconds; PetFSM is read again when the
            // callback runs.
            if (PetFSM != null)
            {
                Singleton<UnityTimer>.Instance.StartTimer(delaytime, () =>
                {
                    PetFSM.TriggerIdle();
                });
            }
        }

        #endregion
    }

    /// <summary>
    /// Data for one damage popup, passed to UICharHpController.ShowDamage.
    /// </summary>
    public class DamageShow
    {
        public Color color;
        public string text;
    }
}
