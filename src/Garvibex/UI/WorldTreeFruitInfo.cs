/*
 * Popup for one fruit on the world tree. While the fruit is growing it shows a countdown that
 * ticks each second, plus remove, level-up and quick-complete actions; once the fruit is ripe it
 * shows the reward to collect. InitPanel fills the popup from a WorldTreeFruit and moves that
 * fruit's image under the panel. InitTime then sets the countdown, and Update advances it through
 * RefreshTime. The fruit stays in m_Currentfruit until OnClosePanel, which each action handler
 * calls after its work. ResetCurrentFruit must run before that field changes, so that the image
 * goes back to the fruit it came from.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using PelviRio;
namespace Garvibex.UI
{
    public class WorldTreeFruitInfo : UIPanelBase
    {
        public WorldTreePanel m_Manager;

        public Transform m_InfoPanel;

        public GameObject m_InProgressObj;

        public GameObject m_RemoveButtonObj;

        public GameObject m_LvUpButtonObj;

        public GameObject m_CompleteObj;

        public Text m_InProgressTime;

        public Text m_RewardCount;

        public Image m_RewardImage;

        /// <summary>
        /// Remaining grow time, lowered by one second on each RefreshTime call.
        /// </summary>
        TimeSpan m_LeftTime;

        float m_Timer;

        /// <summary>
        /// True while the countdown runs; while it is true, GetReward does nothing.
        /// </summary>
        bool m_InProgress;

        WorldTreeFruit m_Currentfruit;

        /// <summary>
        /// The fruit's own transform, where the borrowed fruit image is put back.
        /// </summary>
        Transform m_CurrentfruitParent;

        void Update()
        {
            if(m_InProgress)
            {
                m_Timer += Time.deltaTime;

                if(m_Timer > 1.0f)
                {
                    // Subtracting 1.0 instead of zeroing keeps the leftover time, so ticks stay
                    // about one second apart at any frame rate.
                    m_Timer -= 1.0f;
                    RefreshTime();
                }
            }
        }

        public void InitPanel(WorldTreeFruit fruit)
        {
            // Returns any fruit image still held from an earlier fruit before the new fruit
            // replaces m_Currentfruit.
            ResetCurrentFruit();

            m_Currentfruit = fruit;

            if(m_Currentfruit != null)
            {
                m_InfoPanel.transform.position = m_Currentfruit.transform.position;
            
                m_CurrentfruitParent = m_Currentfruit.transform;
                // While the panel is open, the fruit image is parented to this panel;
                // ResetCurrentFruit moves it back.
                m_Currentfruit.m_FruitImage.transform.SetParent(transform);

                m_InProgressObj.SetActive(!m_Currentfruit.CanGet);
                m_CompleteObj.SetActive(m_Currentfruit.CanGet);

                bool cancompound = m_Currentfruit.SeedData.CompoundItemId != 0;

                // The remove and level-up buttons are set only for a growing fruit. Remove needs a
                // NormalFruit, and level-up also needs a non-zero CompoundItemId.
                if(!m_Currentfruit.CanGet)
                {
                    //只有成长中显示，因为成熟了不能移除
                    bool canremove = m_Currentfruit.FruitType == FruitType.NormalFruit;

                    //成长中显示升级，但是如果不能合成道具也不显示升级
                    m_RemoveButtonObj.SetActive(canremove);

                    //如果没有合成道具，也不能升级
                    if(cancompound && canremove)
                    {
                        m_LvUpButtonObj.SetActive(true);
                    }
                    else
                    {
                        m_LvUpButtonObj.SetActive(false);
                    }
                }

                InitTime();

                RefreshTime();

                RefreshReward();

                ShowPanelDirect(UIPanelType.None, false);

                transform.localScale = Vector3.one;

                ShowAnim();
            }
        }

        void ShowAnim()
        {
            // Pop-in: the scale goes from 0 to 1.1 over 0.1 s, then settles to 1.0 over 0.05 s.
            m_InfoPanel.localScale = Vector3.zero;

            Sequence seq = DOTween.Sequence();
            seq.Append(m_InfoPanel.DOScale(1.1f, 0.1f));
            seq.Append(m_InfoPanel.DOScale(1.0f, 0.05f));
            seq.Play();
        }

        /// <summary>
        /// For example, GrowTime 120 and t of -30 minutes mean 30 minutes grown, so m_LeftTime =
        /// 120 min + (-30 min) = 90 min. If the minutes grown already reach GrowTime, no countdown
        /// starts and the finished view is shown.
        /// </summary>
        void InitTime()
        {
            TimeSpan t = Singleton<TimeManager>.Instance.GetLeftTime(m_Currentfruit.StartTime);

            int growtime = m_Currentfruit.SeedData.GrowTime;

            int lefttime = (int)(-t.TotalMinutes);

            if(lefttime >= growtime)
            {
                m_InProgress = false;
                CanReward();
            }
            else
            {
                m_LeftTime = new TimeSpan(0, m_Currentfruit.SeedData.GrowTime, 0) + t;
                m_Timer = 0.0f;
                m_InProgress = true;
            }
        }

        /// <summary>
        /// The time is shown without zero padding, so 1 h 5 min 3 s reads 1:5:3. When the time
        /// drops below zero, the fruit is told to ripen and the view switches to finished.
        /// </summary>
        void RefreshTime()
        {
            m_LeftTime = m_LeftTime - new TimeSpan(0, 0, 1);

            if(m_LeftTime.TotalSeconds >= 0)
            {
                if(m_LeftTime.Hours > 0)
                {
                    m_InProgressTime.text = string.Format("{0}:{1}:{2}", m_LeftTime.Hours, m_LeftTime.Minutes, m_LeftTime.Seconds);
                }
                else
                {
                    m_InProgressTime.text = string.Format("{0}:{1}", m_LeftTime.Minutes, m_LeftTime.Seconds);
                }
            }
            else
            {
                m_InProgress = false;

                m_Currentfruit.GrowEnd();

                CanReward();
            }
        }

        void RefreshReward()
        {
            if(m_Currentfruit != null)
            {
                m_RewardImage.sprite = SpriteUtility.GetSprite(m_Currentfruit.SeedData.FruitRewardItem.Data.ItemIcon);

                m_RewardCount.text = m_Currentfruit.SeedData.FruitRewardItem.Count.ToString();
            }
        }

        void CanReward()
        {
            m_InProgressObj.SetActive(false);
            m_CompleteObj.SetActive(true);
        }

        public void OnQuickCompleteButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            if(m_Currentfruit != null && !m_Currentfruit.CanGet)
            {
                TimeSpan t = Singleton<TimeManager>.Instance.GetLeftTime(m_Currentfruit.StartTime);
                // The price scales with the remaining minutes, rounded up. GrowTime 120 and t of
                // -30 minutes give ceil(90) = 90; that is multiplied by WorldTreeFinishCost and
                // rounded up again.
                int time = Mathf.CeilToInt(m_Currentfruit.SeedData.GrowTime + (float)t.TotalMinutes);
                int cost = Mathf.CeilToInt(time * GameConfigDataManager.Instance.WorldTreeFinishCost);
                string str = string.Format(GameUtility.GetString(StringType.WorldTree_QuickComplete), cost);
                Singleton<GameUIManager>.Instance.OpenConBox(str, QuickCompleteOkCallBack, cost);
            }
        }

        /// <summary>
        /// The cost arrives as the boxed int given to OpenConBox. Coins are taken, analytics sent
        /// and the fruit finished before OnClosePanel clears m_Currentfruit. If the cost is zero or
        /// the player has too few coins, the coin-shortage panel opens instead.
        /// </summary>
        void QuickCompleteOkCallBack(object cost)
        {
            int ccost = (int)cost;

            if((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= ccost && ccost > 0)
            {
                Singleton<GameUIManager>.Instance.CloseConBox();

                Singleton<UserDataManager>.Instance.AddCoin(-ccost, true, true);

                Singleton<GameAnalysisManager>.Instance.SendWorldTreeQuickComplete(m_Currentfruit.FruitItemData.Id, ccost);

                m_Currentfruit.QuickGrowEnd();

                OnClosePanel();

                Singleton<AudioManager>.Instance.Play(AudioType.Audio_FruitLvUp);
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.Default);
            }
        }

        public void OnLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            if(m_Currentfruit != null)
            {
                m_Manager.LvUpFruit(m_Currentfruit);

                OnClosePanel();
            }
        }

        public void OnRemoveClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            if(m_Currentfruit != null)
            {
                Singleton<GameAnalysisManager>.Instance.SendWorldTreeDeleteEvent(m_Currentfruit.FruitItemData.Id);

                // The panel plays the removal animation and deletes the plant record 0.1 s later.
                m_Manager.ShowRemoveAnim(m_Currentfruit.FruitIndex);

                OnClosePanel();
            }
        }

        public void OnGetRewardClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            GetReward();
        }

        /// <summary>
        /// State is cleared at once, but the object is hidden only after the 0.05 s shrink tween
        /// completes.
        /// </summary>
        public void OnClosePanel()
        {
            ResetCurrentFruit();

            m_InProgress = false;

            m_Currentfruit = null;

            m_InfoPanel.transform.DOScale(0.5f, 0.05f).OnComplete(ClosePanelCallBack);
        }

        private void ClosePanelCallBack()
        {
            m_IsPanelShow = false;

            gameObject.SetActive(false);
        }

        void ResetCurrentFruit()
        {
            if(m_Currentfruit != null)
            {
                m_Currentfruit.m_FruitImage.transform.SetParent(m_CurrentfruitParent);
                m_Currentfruit.m_FruitImage.transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// Collects only when a fruit is held, the countdown has stopped and the fruit is ripe.
        /// </summary>
        void GetReward()
        {
            if(m_Currentfruit != null && !m_InProgress && m_Currentfruit.CanGet)
            {
                m_Currentfruit.GetReward();

                OnClosePanel();
            }
        }
    }
}
