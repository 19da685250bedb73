/*
 * Drives the battle-start objective display and keeps the top progress slots current during the
 * battle. Pass-limit events lay out the target icons and top slots, BattleInit sets the target
 * text and starts an intro tween, and ShowTarget then flies each icon up into its top slot. Other
 * handlers update slot 0 on enemy deaths and Wanted-level progress, and other code can look up a
 * visible slot by collect type. m_TargetCount, set in SetPassLevelLimit, bounds every animation
 * loop. m_HadFireEvent lets the end-of-intro event fire once per battle, whether the intro
 * finishes, is skipped by a click or is bypassed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelviRio;
using DG.Tweening;
using Garvibex;

namespace Garvibex.UI
{
    public class BattleTargetPanel : UIPanelBase
    {
        public Text m_TargetText;
        public List<BattleTargetItem> m_TargetObjList = new List<BattleTargetItem>();
        /// <summary>
        /// Top progress slots. With a non-zero kill type, index 0 holds the enemy objective and the
        /// collect targets start at index 1.
        /// </summary>
        public List<UIPassLevelLimitItem> m_TargetTop = new List<UIPassLevelLimitItem>();

        public float m_TargetPanelFadeDelayTime = 1f;
        public float m_TargetPanelFadeTime = 0.5f;
        /// <summary>
        /// Total stagger spread across all targets in ShowTarget. With 0.75 and three targets, each
        /// item gets 0.25s and starts 0.25s after the previous one.
        /// </summary>
        public float m_ShowTargetTime = 0.75f;
        public float m_ClickShowTargetTime = 0.5f;
        public float m_Targetflytime = 0.5f;
        public float m_Showimagehalftime = 0.25f;

        public CanvasGroup m_CanvasGroup;
        public CanvasGroup m_TargetCanvasGroup;

        public Image m_TargetTopBg;
        /// <summary>
        /// Number of target icons to animate, including slot 0 when it is reserved. Only
        /// SetPassLevelLimit writes it, and ShowTarget and OnClickFlyAnim use it as their loop
        /// bound.
        /// </summary>
        private int m_TargetCount;

        public List<BattleTargetCharInfo> m_CharInfo = new List<BattleTargetCharInfo>();

        /// <summary>
        /// Lets FireShowTargetEvent send the show-target-end event only once per battle.
        /// BattleReset clears it.
        /// </summary>
        bool m_HadFireEvent = false;

        /// <summary>
        /// Set by BattleInit. EnemyDead and WantedChangeIndex read it, so they rely on a battle
        /// having been initialised first.
        /// </summary>
        LevelData m_CurrentLevelData = null;

        void Awake()
        {
            RegisterEvent();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        void RegisterEvent()
        {
            EventSystem.Instance.BattleInitHandler += BattleInit;
            EventSystem.Instance.ResetGameBattleHandler += BattleReset;
            EventSystem.Instance.BattlePassLevelLimitHandler += SetPassLevelLimit;
            // Both handlers listen to the same event and run in subscription order.
            // SetPassLevelLimit lays out the intro icons first, then ChangePassLevelLimit updates
            // the top slots.
            EventSystem.Instance.BattlePassLevelLimitHandler += ChangePassLevelLimit;
            EventSystem.Instance.BattlePlayerStateChangeEventHandler += EnemyDead;
            EventSystem.Instance.WantedChangeIndexHandler += WantedChangeIndex;
        }

        void UnRegisterEvent()
        {
            // Unsubscribing is skipped when no EventSystem instance exists at teardown.
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.BattleInitHandler -= BattleInit;
                EventSystem.Instance.ResetGameBattleHandler -= BattleReset;
                EventSystem.Instance.BattlePassLevelLimitHandler -= SetPassLevelLimit;
                EventSystem.Instance.BattlePassLevelLimitHandler -= ChangePassLevelLimit;
                EventSystem.Instance.BattlePlayerStateChangeEventHandler -= EnemyDead;
                EventSystem.Instance.WantedChangeIndexHandler -= WantedChangeIndex;
            }
        }

        void WantedChangeIndex(object obj, WantedChangeIndexArg arg)
        {
            if (m_CurrentLevelData != null && m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                if (arg.complete)
                {
                    this.m_TargetTop[0].SetComplete(true);
                }
                else
                {
                    // Remaining count is total playable enemies minus the current index plus one.
                    // With 5 enemies and index 2 it shows 4.
                    int targetCount = m_CurrentLevelData.GetWantedCanPlayEnemyCount() - arg.index + 1;
                    this.m_TargetTop[0].ChangeWantedBossProgress(targetCount);
                }
            }
        }

        void BattleReset(object obj, System.EventArgs arg)
        {
            m_HadFireEvent = false;
        }

        void SetPassLevelLimit(object obj, BattlePassLevelLimitArg arg)
        {
            // Any non-zero kill type reserves list slot 0, so data entries start at index 1.
            int from = (int)arg.type == 0 ? 0 : 1;
            int end = arg.Data.Count;
            int index = 0;
            // Example: a non-zero type with two data entries gives m_TargetCount 3 and initialises
            // slots 1 and 2. Every later slot is hidden, and slot 0 is left as it is.
            m_TargetCount = from + end;
            for (int i = from; i < m_TargetObjList.Count; i++)
            {
                if (index < end)
                {
                    m_TargetObjList[i].Init(arg.Data[index]);
                    index++;
                }
                else
                {
                    m_TargetObjList[i].Hide();
                }
            }
        }

        void BattleInit(object obj, BattleInitArg arg)
        {
            m_CurrentLevelData = arg.LevelData;
            // When FirstInPan is set, everything below is skipped, including the target text and
            // char info; only m_CurrentLevelData is recorded.
            if (!GameManager.Instance.FirstInPan)
            {
                m_TargetText.text = arg.LevelData.TargetText;
                // For this one tutorial the intro is skipped and ShowEnd runs at once, so the end
                // event still fires.
                if (arg.IsTutorial && arg.TutorialId == 171000)
                {
                    ShowEnd();
                }
                else
                {
                    m_CanvasGroup.gameObject.SetActive(true);
                    m_TargetCanvasGroup.gameObject.SetActive(true);
                    StartShowTarget();
                }

                if (m_CurrentLevelData.LevelType == LevelType.Wanted)
                {
                    // Wanted levels show a numeric count of remaining enemies in slot 0 in place
                    // of the complete mark.
                    m_TargetTop[0].m_Complete.enabled = false;
                    m_TargetTop[0].m_Count.enabled = true;
                    m_TargetTop[0].ChangeWantedBossProgress(m_CurrentLevelData.GetWantedCanPlayEnemyCount());
                }
                RefreshCharInfo();
            }
        }

        void RefreshCharInfo()
        {
            // Fills one info widget per on-battle character. Characters beyond the widget count
            // are ignored, and spare widgets keep their previous contents.
            List<GameCharacterData> charDataList = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            for (int i = 0; i < charDataList.Count; i++)
            {
                if (i < m_CharInfo.Count)
                {
                    m_CharInfo[i].Init(charDataList[i]);
                }
                else
                { 
                    break;
                }
            }
        }

        public void StartShowTarget()
        {
            ShowAnim();
        }

        public void ShowAnim()
        {
            // Starts both groups transparent and raised (100 and 160), so the tweens below drop
            // them to 0 and 60 while fading them in.
            m_CanvasGroup.alpha = 0f;
            m_TargetCanvasGroup.alpha = 0f;
            m_CanvasGroup.transform.localPosition = new Vector3(0f, 100f, 0f);
            m_TargetCanvasGroup.transform.localPosition = new Vector3(0f, 160f, 0f);
            // In Wanted levels BattleInit has already set up slot 0's count, so the top slots skip
            // FadeImageAndCount here.
            if (GameManager.Instance.CurrentLevelData.LevelType != LevelType.Wanted)
            {
                for (int i = 0; i < m_TargetTop.Count; ++i)
                {
                    m_TargetTop[i].FadeImageAndCount();
                }
            }

            for (int i = 0; i < m_TargetObjList.Count; ++i)
            {
                m_TargetObjList[i].Reset();
            }

            // Timeline at GetTime's 0.042s per frame: the fades end at 0.504s and the elastic
            // moves at 1.008s. The text grows to 1.6 from 1.008s to 1.344s and settles to 1.3 from
            // 1.386s to 1.722s. OnComplete is attached to the whole sequence, so ShowTarget starts
            // when the last tween ends at 1.722s.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Insert(0f, m_CanvasGroup.DOFade(1f, GetTime(12)));
            mySequence.Insert(0f, m_CanvasGroup.transform.DOLocalMoveY(0f, GetTime(24)).SetEase(Ease.OutElastic));
            mySequence.Insert(0f, m_TargetCanvasGroup.DOFade(1f, GetTime(12)));
            mySequence.Insert(0f, m_TargetCanvasGroup.transform.DOLocalMoveY(60f, GetTime(24)).SetEase(Ease.OutElastic));
            mySequence.Insert(GetTime(24), m_TargetText.rectTransform.DOScale(1.6f, GetTime(8)));
            mySequence.Insert(GetTime(33), m_TargetText.rectTransform.DOScale(1.30f, GetTime(8)));
            mySequence.Insert(GetTime(36), m_TargetText.rectTransform.DOScale(1.30f, GetTime(0))).OnComplete(ShowTarget);

        }

        void ShowTarget()
        {
            // When m_TargetCount is 0 this division gives infinity, but the loop below never runs.
            float itemShowTime = m_ShowTargetTime / m_TargetCount;
            float flyTargetTime = m_Targetflytime;
            float showImageSwitchTime = m_Showimagehalftime;

            // Each target runs its own sequence, offset by i * itemShowTime. It pulses the icon to
            // 1.5 and back, flies it to (-85, 400) while fading it, then reveals the matching top
            // slot image and its text.
            for (int i = 0; i < m_TargetCount; ++i)
            {
                Sequence sequenceItem = DOTween.Sequence();
                float delay = i * itemShowTime;

                sequenceItem.PrependInterval(delay);
                sequenceItem.Append(m_TargetObjList[i].m_Image.rectTransform.DOScale(1.5f, itemShowTime));
                sequenceItem.Append(m_TargetObjList[i].m_Image.rectTransform.DOScale(1f, itemShowTime));


                Sequence sequenceFLy = DOTween.Sequence();
                sequenceFLy.Insert(0f, m_TargetObjList[i].m_Image.rectTransform.DOAnchorPos(new Vector2(-85f, 400f), flyTargetTime));
                sequenceFLy.Insert(0f, m_TargetObjList[i].m_Image.DOFade(0f, flyTargetTime).SetEase(Ease.InCubic));
                // Only the last target's fly sequence fades the panel, starting 0.084s in, and
                // ends the intro with ShowEnd.
                if (i == m_TargetCount - 1)
                {
                    sequenceFLy.Insert(GetTime(2), m_CanvasGroup.DOFade(0f, m_TargetPanelFadeTime)).OnComplete(ShowEnd);
                }
                sequenceItem.Append(sequenceFLy);

                Sequence targetAlphaSequence = DOTween.Sequence();
                targetAlphaSequence.Insert(0f, m_TargetTop[i].m_Image.DOFade(1f, showImageSwitchTime));
                targetAlphaSequence.Append(m_TargetTop[i].m_Image.rectTransform.DOScale(1.5f, showImageSwitchTime));
                targetAlphaSequence.Append(m_TargetTop[i].m_Image.rectTransform.DOScale(1f, showImageSwitchTime));
                sequenceItem.Append(targetAlphaSequence);

                Sequence textAlphaSequence = DOTween.Sequence();
                // When the level needs an enemy killed and the slot has a boss label, the label is
                // revealed; otherwise the count text is revealed.
                if (m_TargetTop[i].m_BossText != null && GameManager.Instance.CurrentLevelData.NeedKillEnemy)
                {
                    textAlphaSequence.Insert(0f, m_TargetTop[i].m_BossText.DOFade(1f, showImageSwitchTime));
                    textAlphaSequence.Insert(0f, m_TargetTop[i].m_BossText.rectTransform.DOScale(1f, showImageSwitchTime));
                }
                else
                {
                    textAlphaSequence.Insert(0f, m_TargetTop[i].m_Count.DOFade(1, showImageSwitchTime));
                    textAlphaSequence.Insert(0f, m_TargetTop[i].m_Count.rectTransform.DOScale(1f, showImageSwitchTime));
                }
                sequenceItem.Append(textAlphaSequence);


            }

        }

        void OnClickFlyAnim()
        {
            // Shorter stagger than ShowTarget. With 0.5 and two targets, each item starts 0.25s
            // after the previous one.
            float itemShowTime = m_ClickShowTargetTime / m_TargetCount;
            float flyTargetTime = m_Targetflytime;
            float showImageSwitchTime = m_Showimagehalftime;

            // The panel fade and ShowEnd start at once, not after the last item, so the end event
            // comes after m_TargetPanelFadeTime however many items are still flying.
            m_CanvasGroup.DOFade(0f, m_TargetPanelFadeTime).OnComplete(ShowEnd);

            for (int i = 0; i < m_TargetCount; ++i)
            {
                // Kills tweens from ShowTarget still running on this target and its top slot, so
                // they don't compete with the replay below.
                m_TargetObjList[i].m_Image.rectTransform.DOKill();
                m_TargetObjList[i].m_Image.DOKill();
                m_TargetTop[i].m_Image.DOKill();
                m_TargetTop[i].m_Image.rectTransform.DOKill();
                m_TargetTop[i].m_Count.DOKill();
                m_TargetTop[i].m_Count.rectTransform.DOKill();

                Sequence sequenceItem = DOTween.Sequence();
                float delay = i * itemShowTime;
                // Unlike ShowTarget there is no pulse; each item goes straight to its fly and
                // top-slot reveal.
                sequenceItem.PrependInterval(delay);

                Sequence sequenceFLy = DOTween.Sequence();
                sequenceFLy.Insert(0f, m_TargetObjList[i].m_Image.rectTransform.DOAnchorPos(new Vector2(-85f, 400f), flyTargetTime));
                sequenceFLy.Insert(0f, m_TargetObjList[i].m_Image.DOFade(0f, flyTargetTime).SetEase(Ease.InOutQuint));
                sequenceItem.Append(sequenceFLy);

                Sequence targetAlphaSequence = DOTween.Sequence();
                targetAlphaSequence.Insert(0f, m_TargetTop[i].m_Image.DOFade(1f, showImageSwitchTime));
                targetAlphaSequence.Append(m_TargetTop[i].m_Image.rectTransform.DOScale(1.5f, showImageSwitchTime));
                targetAlphaSequence.Append(m_TargetTop[i].m_Image.rectTransform.DOScale(1f, showImageSwitchTime));
                sequenceItem.Append(targetAlphaSequence);

                Sequence textAlphaSequence = DOTween.Sequence();
                if (m_TargetTop[i].m_BossText != null && GameManager.Instance.CurrentLevelData.NeedKillEnemy)
                {
                    textAlphaSequence.Insert(0f, m_TargetTop[i].m_BossText.DOFade(1f, showImageSwitchTime));
                    textAlphaSequence.Insert(0f, m_TargetTop[i].m_BossText.rectTransform.DOScale(1f, showImageSwitchTime));
                }
                else
                {
                    textAlphaSequence.Insert(0f, m_TargetTop[i].m_Count.DOFade(1, showImageSwitchTime));
                    textAlphaSequence.Insert(0f, m_TargetTop[i].m_Count.rectTransform.DOScale(1f, showImageSwitchTime));
                }
                sequenceItem.Append(textAlphaSequence);
            }
        }

        /// <summary>
        /// Reached from the tutorial shortcut in BattleInit, the end of ShowTarget and the click
        /// path. The flag in FireShowTargetEvent keeps the event to one firing.
        /// </summary>
        void ShowEnd()
        {
            m_TargetCanvasGroup.gameObject.SetActive(false);
            m_CanvasGroup.gameObject.SetActive(false);
            FireShowTargetEvent();
        }

        public void OnClick()
        {
            
            {
                TutorialData tutorialData = TutorialDataManager.Instance.GetCanStartTutorialData(GameManager.Instance.CurrentLevel, TutorialStartType.StartBattle);
                // Skipping is allowed only when no start-battle tutorial can start for the current
                // level, or that tutorial is already complete.
                if (tutorialData == null || (tutorialData != null && UserDataManager.Instance.UserInfoData.IsTutorialComplete(tutorialData.Id)))
                {
                    OnClickFlyAnim();
                }
            }
        }

        void FireShowTargetEvent()
        {
            if (!m_HadFireEvent)
            {
                m_HadFireEvent = true;
                EventSystem.Instance.FireBattleShowTargetEndEvent(this,null);
            }
        }

        void ChangePassLevelLimit(object obj, BattlePassLevelLimitArg arg)
        {
            // from becomes 1 when slot 0 holds the kill objective, so data entries fill from slot
            // 1, matching SetPassLevelLimit's layout.
            int from = 0;
            if ((int)arg.type != 0)
            {
                // Slot 0 is marked complete only when the kill type is Dead.
                bool complete = arg.type == EnemyKillType.Dead ? true : false;

                if (GameManager.Instance.CurrentLevelData.LevelType == LevelType.Wanted)
                {
                    this.m_TargetTop[0].ShowWantedBoss();
                }
                else
                {
                    if (GameManager.Instance.CurrentLevelData.NeedKillEnemy)
                    {
                        this.m_TargetTop[0].ShowBoss();
                    }
                    this.m_TargetTop[0].SetComplete(complete);
                }
                from = 1;
            }
            int index = 0;
            for (int i = from; i < m_TargetTop.Count; ++i)
            {
                if (index < arg.Data.Count)
                {
                    m_TargetTop[i].Show(arg.Data[index]);
                    index++;
                }
                else
                {
                    m_TargetTop[i].Hide();
                }
            }
            int showCount = from + index;
            // The background grows by 93 per shown slot over a base of 110. Three slots give 110 +
            // 2 * 93 = 296 wide, and the height stays 124.
            int width = 110 + (showCount - 1) * 93;
            m_TargetTopBg.rectTransform.sizeDelta = new Vector2(width, 124);
        }

        void EnemyDead(object obj, BattlePlayerStateChangeArg arg)
        {
            // Outside Wanted levels, any enemy death marks slot 0 complete; in Wanted levels
            // WantedChangeIndex drives progress.
            if (arg.controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy
                && arg.IsDead)
            {
                if (m_CurrentLevelData.LevelType != LevelType.Wanted)
                {
                    m_TargetTop[0].SetComplete(true);
                }
            }
        }

        public Transform GetSpritePosByType(CollectType type)
        {
            Transform t = null;

            // Returns the first visible top slot whose type matches, or null when none does.
            for (int i = 0; i < m_TargetTop.Count; i++)
            {
                if (!m_TargetTop[i].IsHide && m_TargetTop[i].ShowType == type)
                {
                    t = m_TargetTop[i].transform;
                    break;
                }
            }

            return t;
        }

        public UIPassLevelLimitItem GetUILimintItemByType(CollectType type)
        {
            // Same search as GetSpritePosByType, but returns the slot component in place of its
            // transform.
            UIPassLevelLimitItem item = null;

            for (int i = 0; i < m_TargetTop.Count; i++)
            {
                if (!m_TargetTop[i].IsHide && m_TargetTop[i].ShowType == type)
                {
                    item = m_TargetTop[i];
                    break;
                }
            }

            return item;
        }

        public float GetTime(int frame)
        {
            // Converts a frame count to seconds at 0.042s per frame; GetTime(24) is 1.008s.
            return frame * 0.042f;
        }

    }

}
