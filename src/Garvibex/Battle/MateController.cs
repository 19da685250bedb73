/*
 * Drives a mate character in battle: init re-subscribes it to the eliminate event and sets HP,
 * group and battle position, and each elimination then shows counts on its HP UI for the block
 * types it matches. Disappearing turns the mate into a pet that plays its death, and the
 * subscription is dropped on destroy.
 */
using Garvibex;
using Garvibex.UI;
using PelviRio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Garvibex.Battle;

namespace Garvibex.Battle
{
    /// <summary>
    /// Char in battle
    /// </summary>
    public class MateController : BattleCharController
    {
        /// <summary>
        /// The info of the char, now is read only.
        /// </summary>
        public MateInfo Info { get { return (MateInfo)m_CharInfo; } }

        /// <summary>
        /// Init controller
        /// </summary>
        /// <param name="Info">The basic info that needed.</param>
        public void InitContoller(MateInfo Info, Coordinate battlepos)
        {
            // Unsubscribing before subscribing keeps a reused controller from adding the handler
            // twice.
            UnRegistEvent();
            RegistEvent();
            m_IsDead = false;
            m_IsInit = false; 
            m_CharInfo = Info;
            m_Group = CharacterGroup.Mate;
            m_currentHp = Info.Hp;
            // m_IsInit becomes true only after Init has placed the mate at its battle position.
            Init(battlepos);    
            m_IsInit = true;
        }

        private void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.EliminateHandler += ShowEliminateInfo;
        }

        public void UnRegistEvent()
        {
            // The null check lets teardown run after the event system is gone.
            if(Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.EliminateHandler -=ShowEliminateInfo;
            }
            
        }

        /// <summary>
        /// Let the char change to a pet and die
        /// </summary>
        public override void TriggerDisappear()
        {
            // The mate switches to its pet form before the pet's death is triggered.
            ChangeToPet(true);
            PetFSM.TriggerDie();
        }

        public override void DisappearReason()
        {
            // A mate that is no longer dead goes back to idle.
            if (!IsDead)
            {
                PerformTransition(new StartIdleTransition(), this);
                return;
            }
        }

        public void RebirthShow(float showtime)
        {
        }

        /// <summary>
        /// Set UI to the char
        /// </summary>
        /// <param name="uicontroller"></param>
        public override void SetUI(UICharHpController uicontroller)
        {
            base.SetUI(uicontroller);
            uicontroller.m_EnemyShow.SetActive(false);
            uicontroller.SetMateShow(Info.blockType,Info.LeaderAddedType,Info.isLeader);
        }

        private void ShowEliminateInfo(object obj, EliminateArg arg)
        {
            // Counts are shown only while FirstInPan is false.
            if (GameManager.Instance.FirstInPan == false)
            {
                // Either missing piece logs and skips the whole event.
                if (Info == null | m_UIController == null)
                {
                    GameDebug.Log("ShowEliminateInfo error!  isNull? info:" + (Info == null) + " m_UIController:" + (m_UIController == null));
                    return;
                }
                foreach (KeyValuePair<int, int> data in arg.Counter)
                {
                    BlockType type = (BlockType)data.Key;
                    // A leader shows a count for its own type and for each LeaderAddedType; other
                    // mates stop after their single type.
                    if (Info.isLeader)
                    {
                        if (type == Info.blockType || Info.LeaderAddedType.Contains(type))
                        {
                            m_UIController.ShowEliminateCountDelay(data.Value, type);
                        }
                    }
                    else
                    {
                        if (type == Info.blockType)
                        {
                            m_UIController.ShowEliminateCountDelay(data.Value, type);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dose player have skill?
        /// </summary>
        /// <returns></returns>
        public override bool IsPlayerHadSkill()
        {
            bool result = false;
            // Only a nonzero MatchAtkSkill counts as a skill.
            result = Info.MatchAtkSkill != 0;
            return result;
        }

        public void ShowChar(bool isshow)
        {
            // Hides or shows the model and its HP UI together.
            this.gameObject.SetActive(isshow);
            m_UIController.gameObject.SetActive(isshow);
        }
    }
}
