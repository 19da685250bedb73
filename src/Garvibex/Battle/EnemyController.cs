/*
 * Drives one enemy in battle: init resets HP, the skill cooldown map and the level's collect
 * targets, then FindActiveSkillCanUse picks a skill from battle time, turn count or the enemy's
 * own HP. A skill whose data has a positive TriggerDelayStep is first held as a pending delayed
 * skill, shown on the HP UI as a countdown with a hold-on particle, and is returned only once it
 * triggers; MoveLimitStateRefresh cancels it. At zero HP the enemy is marked dead and plays
 * vertigo with an undead particle, and TriggerDisappear later plays the exit tween before calling
 * the base.
 */
using Garvibex;
using PelviRio;
using Garvibex.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Garvibex.Battle;

namespace Garvibex.Battle
{
    /// <summary>
    /// Represent an enemy in battle
    /// </summary>
    public class EnemyController : BattleCharController
    {
        /// <summary>
        /// Maps each active skill id to a use tracker built from the skill's TriggerValue; rebuilt
        /// on every init by ResetSkillCdMap.
        /// </summary>
        private Dictionary<int, SkillUseInfo> m_ActiveSkillCdMap = new Dictionary<int, SkillUseInfo>();
        /// <summary>
        /// The skill currently charging; while it is set, FindActiveSkillCanUse picks no other
        /// skill.
        /// </summary>
        private DelaySkill m_DelaySkill;
        private bool m_CanBeKill;
        private GameObject m_UnDeadParticle;
        /// <summary>
        /// Set the first time HP reaches zero, so the cleanup in RefreshCharState runs only once
        /// per init.
        /// </summary>
        private bool m_UnDeadState;
        private List<int> m_SkillUsedInTrun=new List<int>();
        private GameObject m_HoldonParticle;
        /// <summary>
        /// Collect target types of the current level, read by IsTypeCollect when judging block
        /// skills.
        /// </summary>
        private List<CollectType> m_LevelCollectType=new List<CollectType>();


        /// <summary>
        /// The info of enemy.
        /// </summary>
        public EnemyInfo Info { get { return (EnemyInfo)m_CharInfo; } }

        /// <summary>
        /// Init the controller by info.
        /// </summary>
        /// <param name="Info">The data</param>
        public void InitContoller(EnemyInfo Info)
        {            
             m_IsDead = false;
            // Stays false until Init has run at the end, so it is true only for a fully set up
            // controller.
            m_IsInit = false;
            m_UnDeadState = false;
            m_CharInfo = Info;
            m_Group = CharacterGroup.Enemy;
            m_currentHp = Info.Hp;
            m_DelaySkill = null;
            m_LevelCollectType.Clear();
            // Clears a hold-on particle left over from an earlier use of this controller.
            RemoveHoldonParicle();

            // Copies the collect types so IsTypeCollect can check them later without the level
            // data.
            LevelData lvl = GameManager.Instance.CurrentLevelData;
            for (int i = 0; i < lvl.CollectTarget.Count; i++)
            {
                m_LevelCollectType.Add(lvl.CollectTarget[i].Type);
            }

            if (m_UnDeadParticle != null)
            {
                m_UnDeadParticle.SetActive(false);
            }
            // ResetSkillCdMap reads Info, so it must run after m_CharInfo is assigned.
            ResetSkillCdMap();
            // Enemies always start at coordinate (0,0), while mates receive a battle position.
            Init(new Coordinate(0,0));
            m_IsInit = true;
        }

        /// <summary>
        /// The enemy can be killed or not.
        /// </summary>
        /// <param name="can"></param>
        public void SetCanBeKill(bool can)
        {
            m_CanBeKill = can;
            // The HP bar is visible only while the enemy can be killed.
            HpShowUI.gameObject.SetActive(m_CanBeKill);
        }

        private void ResetSkillCdMap()
        {
            m_SkillUsedInTrun.Clear();
            m_ActiveSkillCdMap.Clear();
            for (int i = 0; i < Info.ActiveSkill.Count;i++ )
            {
                SkillData skillData = SkillDataManager.Instance.GetData(Info.ActiveSkill[i]);
                // Ids with no skill data are skipped, so they can never be chosen.
                if (skillData != null)
                {
                    SkillUseInfo info = new SkillUseInfo(skillData.TriggerValue);
                    m_ActiveSkillCdMap[Info.ActiveSkill[i]] = info;
                }
            }
        }

        /// <summary>
        /// Refresh delay skill
        /// </summary>
        public void RefreshDelaySkill()
        {
            // Counts the pending skill down only while the enemy can act, then updates the
            // countdown text.
            if(m_DelaySkill != null && IsPlayerCanMove)
            {
                m_DelaySkill.RefreshStep();
                RefreshDelaySkillShow();
            }
        }

        /// <summary>
        /// Cancels a pending delayed skill; if its hold-on particle was showing, it also stops the
        /// boss flash, plays an effect and returns to idle.
        /// </summary>
        public override void MoveLimitStateRefresh()
        {
            //clean skill when limit state refresh
            if (m_DelaySkill != null)
            {
                if (m_HoldonParticle != null)
                {                    
                    RemoveHoldonParicle();
                    Singleton<EventSystem>.Instance.FireBattleStopBossFlashEvent(this, null);
                    ShowEffect(40037);
                    TriggerIdle();
                }
                // Cleared whether or not the particle existed, and the skill text is blanked to
                // match.
                m_DelaySkill = null;
                RefreshDelaySkillShow();
            }
                
        }

        /// <summary>
        /// Returns the skill id to use now, or 0. A pending delayed skill comes first; otherwise
        /// the first ready entry of the map wins. onlycheck stores nothing, and use consumes a
        /// triggered pending skill.
        /// </summary>
        public int FindActiveSkillCanUse(int Turn, float time, bool checkTime,LimitType limittype,bool onlycheck,bool hadShield, bool use=false)
        {
            int resultskillid = 0;
            if (m_currentHp > 0 && IsPlayerCanMove)
            {
                if (checkTime)
                {
                    // With checkTime, BattleTurn triggers are tested against Turn minus one, and a
                    // pending skill is reported once its Delay is 1 or less.
                    Turn--;
                    if (m_DelaySkill != null && m_DelaySkill.Delay <= 1)
                    {
                        resultskillid = m_DelaySkill.SkillId;
                    }
                }
                else
                {
                    // Otherwise a pending skill is returned only when IsTrigger reports true; with
                    // use it is also cleared along with its UI.
                    if (m_DelaySkill != null && m_DelaySkill.IsTrigger())
                    {
                        resultskillid = m_DelaySkill.SkillId;
                        if (use)
                        {
                            m_DelaySkill = null;
                            RefreshDelaySkillShow();
                        }
                    }
                }

                // The scan runs only when no skill is pending and none was found.
                if (m_DelaySkill == null && resultskillid == 0)
                {
                    foreach (KeyValuePair<int, SkillUseInfo> ActiveSkillCd in m_ActiveSkillCdMap)
                    {
                        SkillData skilldata = SkillDataManager.Instance.GetSafeData(ActiveSkillCd.Key);
                        // The tracker is told to act only outside onlycheck, and only when the
                        // skill starts a delay or the caller uses it.
                        bool act = !onlycheck && (skilldata.TriggerDelayStep>0 || use);
                        bool canuse = false;
                        // BattleTime compares the whole seconds of time (12.9 becomes 12) only
                        // under the time limit; BattleTurn compares Turn only under the move
                        // limit; SelfLift compares current HP under either.
                        if (limittype == LimitType.time && skilldata.TriggerType == SkillTriggerType.BattleTime)
                        {
                            canuse = ActiveSkillCd.Value.IsSkillCanUseByTriggerValue((int)time, act);
                        }
                        else if (limittype == LimitType.move && skilldata.TriggerType == SkillTriggerType.BattleTurn)
                        {
                            canuse = ActiveSkillCd.Value.IsSkillCanUseByTriggerValue(Turn, act, true);
                        }
                        else if (skilldata.TriggerType == SkillTriggerType.SelfLift)
                        {
                            canuse = ActiveSkillCd.Value.IsSkillCanUseByTriggerValue(m_currentHp, act);
                        }
                        // Dictionary order decides among several ready skills; the first match
                        // ends the loop.
                        if (canuse)
                        {
                            // A delayed skill is not returned now: it becomes the pending skill
                            // with pre-attack animation, countdown and particle, and the loop
                            // stops with result 0; under onlycheck nothing is stored but the loop
                            // still stops.
                            if (skilldata.TriggerDelayStep > 0)
                            {
                                if (!onlycheck)
                                {
                                    m_DelaySkill = new DelaySkill(ActiveSkillCd.Key, skilldata.TriggerDelayStep);
                                    TriggerPreAtttack();
                                    RefreshDelaySkillShow();
                                    SetHoldonParticle();
                                    // The board event announcing the coming skill is sent only
                                    // when no shield is up.
                                    if (!hadShield)
                                    {
                                        SendSkillReadyToPanEvent();
                                    }
                                }
                                break;
                            }
                            resultskillid = ActiveSkillCd.Key;
                            break;
                        }
                    }
                }
            }
            // A found id can still be swapped by a buff before it is returned.
            if (resultskillid != 0)
            {
                bool usable = true;
                //unfix skill base on collect status
                SkillData skdata = SkillDataManager.Instance.GetData(resultskillid);
                if (skdata != null && skdata.Type == SkillType.Block)
                {
                    // For a block skill, one target type is drawn at random from ToType, or Normal
                    // if ToType is empty; if that type or ToBuffType is a level collect target,
                    // usable becomes false and the buff swap below is skipped.
                    BlockSkillData blockdata = BlockSkillDataManager.Instance.GetData(skdata.TypeArg1);
                    if (blockdata != null)
                    {
                        CollectType ct=CollectType.Normal;
                        if (blockdata.ToType.Count!=0)
                        {
                            // Because of the random draw, repeated calls for the same skill can
                            // reach different outcomes.
                            ct= (CollectType)blockdata.ToType[UnityEngine.Random.Range(0,blockdata.ToType.Count)];
                        }
                        CollectType buffct = (CollectType)blockdata.ToBuffType;
                        if (IsTypeCollect(ct) || IsTypeCollect(buffct))
                        {
                            usable = false;
                        }
                    }
                }
                if (usable)
                {
                    //ChangeSkill
                    for (int b = 0; b < m_BuffDataMap.Count; b++)
                    {
                        if (m_BuffDataMap[b].Data.Type == BattleBuffType.ExChangeSkill)
                        {
                            resultskillid = m_BuffDataMap[b].Data.GetBuffValue(new DamageOperationArg());
                            break;
                        }
                    }
                }
            }
            return resultskillid;
        }

        /// <summary>
        /// Creates the hold-on particle only when none exists, so repeated delayed skills keep a
        /// single particle.
        /// </summary>
        private void SetHoldonParticle()
        {
            if (m_HoldonParticle == null)
            {
                m_HoldonParticle = ParticleFactory.CreatParticle(40036, this.transform);

            }
        }

        /// <summary>
        /// Returns the particle to the asset pool and clears the field, so SetHoldonParticle can
        /// create a new one.
        /// </summary>
        public void RemoveHoldonParicle()
        {
            if (m_HoldonParticle != null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(m_HoldonParticle);
                m_HoldonParticle = null;
            }
        }

        /// <summary>
        /// Reads m_DelaySkill.SkillId, so it must only be called while a skill is pending.
        /// </summary>
        public void SendSkillReadyToPanEvent()
        {
            SkillData data = SkillDataManager.Instance.GetData(m_DelaySkill.SkillId);
            if (data != null)
            {
                SkillReadyToPanArg arg = new SkillReadyToPanArg();
                arg.Atker = this;
                arg.skill = data;
                Singleton<EventSystem>.Instance.FireSkillReadyToPanEvent(this, arg);
            }
        }

        /// <summary>
        /// Set UI to the char
        /// </summary>
        /// <param name="uicontroller"></param>
        public override void SetUI(UICharHpController uicontroller)
        {
            base.SetUI(uicontroller);
            uicontroller.m_MateShow.SetActive(false);
            uicontroller.m_EnemyShow.SetActive(true);
            // The skill icon and text start hidden until RefreshDelaySkillShow fills them.
            uicontroller.m_SkillImage.enabled = false;
            uicontroller.m_SkillText.text = string.Empty;
            UpdateHp();
            m_UIController.ShowUI(false);
        }

        /// <summary>
        /// Linear scan over the collect types; the flag stays true after the first match.
        /// </summary>
        private bool IsTypeCollect(CollectType type)
        {
            bool has = false;
            for (int i = 0; i < m_LevelCollectType.Count;i++ )
            {
                if (m_LevelCollectType[i] == type)
                {
                    has = true;
                }
            }
            return has;
        }

        public override int GetDamage(int Damage)
        {
            // HP is clamped at zero: 30 HP taking 50 damage gives 0, not -20; the new HP is
            // returned.
            m_currentHp = m_currentHp - Damage < 0 ? 0 : m_currentHp - Damage;
            return m_currentHp;
        }

        public override void ChangeHpShow(int changehp)
        {
            // Once dead, HP changes are no longer shown.
            if (!IsDead)
            {
                base.ChangeHpShow(changehp);
                ShowHpUI(true);
            }
        }

        public override void RefreshCharState()
        {
            // Each call at zero HP marks the enemy dead, stops the hold-on particle and boss flash
            // and plays vertigo.
            if (m_currentHp <= 0)
            {
                m_IsDead = true;
                RemoveHoldonParicle();
                Singleton<EventSystem>.Instance.FireBattleStopBossFlashEvent(this, null);
                TriggerVertigo();
                // The first time only, buffs are cleared, the HP UI hidden, the pending skill
                // dropped and the undead particle shown, reusing it if it already exists.
                if (!m_UnDeadState)
                {
                    DelAllBuff();
                    m_UIController.gameObject.SetActive(false);
                    m_UnDeadState = true;
                    m_DelaySkill = null;
                    if (m_UnDeadParticle == null)
                        m_UnDeadParticle = ParticleFactory.CreatParticle(40013, this.transform);
                    else
                        m_UnDeadParticle.SetActive(true);
                }
            }
        }

        /// <summary>
        /// This is the method to deal with char die.
        /// </summary>
        public override void TriggerDisappear()
        {
            // Removes the undead particle first so it does not linger during the exit tween.
            if(m_UnDeadParticle!=null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(m_UnDeadParticle);
                m_UnDeadParticle=null;
            }
            ShowEffect(40012);
            // After 0.5 s the enemy spins, rises and shrinks to zero over 0.8 s;
            // base.TriggerDisappear runs only when the scale tween completes.
            Singleton<UnityTimer>.Instance.StartTimer(0.5f, delegate 
            {
                this.transform.DOLocalRotate(new Vector3(0, 275, 270), 0.25f).SetEase(Ease.Linear).SetLoops(1, LoopType.Incremental);
                this.transform.DOLocalMoveY(0.9f, 0.8f);
                this.transform.DOScale(0, 0.8f).OnComplete(() =>
                {
                    base.TriggerDisappear();
                });
            });
            
        }
                
        /// <summary>
        /// Shows the pending skill's countdown on the HP UI, or hides the icon and text when none
        /// is pending.
        /// </summary>
        private void RefreshDelaySkillShow()
        {
            if(m_DelaySkill != null)
            {
                m_UIController.m_SkillImage.enabled = true;
                m_UIController.m_SkillText.text = GameUtility.GetFormatString(StringType.Battle_DelaySkill, m_DelaySkill.Delay);
            }
            else
            {
                m_UIController.m_SkillImage.enabled = false;
                m_UIController.m_SkillText.text = string.Empty;
            }
        }

        /// <summary>
        /// Dose player have skill?
        /// </summary>
        /// <returns></returns>
        public override bool IsPlayerHadSkill()
        {
            // Any listed skill id counts, even one with no skill data.
            return Info.ActiveSkill.Count > 0;
        }
    }
}
