/*
 * Runs the Wanted lobby screen. InitPanelWithOutArg acts only for a Wanted-type level: it shows
 * plays left, the energy cost, the enemy grid and the pool toggles. Starting opens the buy-time
 * panel when no plays are left; otherwise it checks energy or unlimited-energy time. It then flies
 * the energy icon with the screen locked, charges energy, counts the play, and loads the battle
 * 0.6 s after the flight ends. Clicking an enemy places the WantedInfo popup above it; dragging
 * the grid, a background click, the help button or a pool change closes it. m_CanStartTime is
 * cached by RefreshTime and read by the start and buy handlers.
 */
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using DG.Tweening;
namespace Garvibex.UI
{
    /// <summary>
    /// m_SortManager calls ToggleClick with indexes one higher than the level pool, matching the +1
    /// in InitSort.
    /// </summary>
    public class WantedPanel : UIPanelBase,IToggleManager
    {

        public UGUI_Gird m_Gird;

        public RankPanel m_RankPanel;


        public LevelBattlePanel m_LevelBattlePanel;

        public Text m_CanStartTimeText;

        public GameObject m_BuyTimeButton;
        public GameObject m_BuyTimeButtonGray;

        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;

        public WantedInfo m_WantedInfo;
        public WantedInfoPanel m_WantedInfoPanel;

        public Image m_ReplayButton;

        //entry button begin
        public Text m_EnergyCost;
        public Transform m_StartButtonEnergyImage;
        public Transform[] m_EnergyFlyPos;
        public Image m_EnergyImage;
        public float m_EnergyFlyTime = 0.5f;
        //end

        public ToggleManager m_SortManager;

        /// <summary>
        /// Text x used while a buy button (active or gray) is shown, that is when no plays are
        /// left; the next field is used otherwise.
        /// </summary>
        public float m_BuyTimeTextNormalPosX = 27.1f;
        public float m_BuyTimeTextNoAddButtonPosX = 43.1f;

        /// <summary>
        /// Plays left (allowed minus started). It can be zero or negative, and then start clicks go
        /// to buying.
        /// </summary>
        int m_CanStartTime;

        private LevelData m_CurrentLevelData;

        void Update()
        {
            if (m_Gird.enabled)
            {
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        public override void InitPanelWithOutArg()
        {
            m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
            if (m_CurrentLevelData != null && m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                CloseInfoPanel();

                RefreshTime();

                m_EnergyCost.text = m_CurrentLevelData.LevelCost.ToString();
                // Doubles as an in-flight flag: it is enabled only once EnergyFly begins, so later
                // start clicks don't launch a second flight.
                m_EnergyImage.enabled = false;

                m_Gird.SetOnDargCallBack(OnDragGird);
                RefreshGird();

                InitSort();

                m_LevelBattlePanel.Init();

                // Locked here and unlocked in DoSomethingAfterOpenAnim after the unlock tip opens.
                if (UserDataManager.Instance.UserLevelData.HadNewWantedEnemy)
                {
                    GameUIManager.Instance.LockScreen(true, true);
                }
                UserDataManager.Instance.UserInfoData.FirstOpenPanel(NewMaskType.WantedFirstOpen);
                ShowPanelDirect(UIPanelType.WantedPanel, false);
                
            }
        }

        /// <summary>
        /// With 5 allowed and 6 started, the text shows -1 in red out of 5. The active buy button
        /// appears only while bought plays are under the cap; at the cap the gray one does.
        /// </summary>
        void RefreshTime()
        {
            int cantime = GameConfigDataManager.Instance.WantedCanPlayTime;
            m_CanStartTime = cantime - UserDataManager.Instance.UserInfoData.WantedStartTime;
            if (m_CanStartTime > 0)
            {
                m_CanStartTimeText.text = string.Format("{0}/{1}", m_CanStartTime, cantime);
            }
            else
            {
                m_CanStartTimeText.text = string.Format("<color=#FF3030>{0}</color>/{1}", m_CanStartTime, cantime);
            }
            if (m_CanStartTime <= 0)
            {
                int cur = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int uplimit = GameConfigDataManager.Instance.WantedCanBuyTime;
                bool iscanbuy = cur < uplimit;
                m_BuyTimeButton.SetActive(iscanbuy);
                m_BuyTimeButtonGray.SetActive(!iscanbuy);

                m_CanStartTimeText.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNormalPosX, 0);
            }
            else
            {
                m_BuyTimeButton.SetActive(false);
                m_BuyTimeButtonGray.SetActive(false);

                m_CanStartTimeText.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNoAddButtonPosX, 0);
            }

        }

        /// <summary>
        /// Lists every enemy in the pool. Those up to the stored beat index are beaten and show the
        /// normal reward; the rest show the first reward. With beat index 1 of 4 enemies, items 0
        /// and 1 are beaten and items 2 and 3 show first rewards.
        /// </summary>
        void RefreshGird()
        {
            m_Gird.ClearData(true);
            int beatindex = UserDataManager.Instance.UserInfoData.GetWantedBeatIndex(m_CurrentLevelData.LevelPool);
            for(int i = 0; i < m_CurrentLevelData.WantedEnemyList.Count; i++)
            {
                bool hadbeat = i <= beatindex ? true : false;
                m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], hadbeat, !hadbeat, OnEnemyClick));
            }
            m_Gird.Validate();
        }
        void InitSort()
        {
            int unlocklevel = LevelDataManager.Instance.GetWantedIndexByLevelIndex(UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            m_SortManager.Init(this, m_CurrentLevelData.LevelPool + 1);
            m_SortManager.SetToggleDisable(unlocklevel + 1);
        }
        /// <summary>
        /// Converts the toggle index back to a pool index. A playable pool picks a random level
        /// from it, makes that the current level and redraws. Otherwise the message uses index *
        /// 200: pool 3 shows 600.
        /// </summary>
        public void ToggleClick(int index)
        {
            index--;
            if (LevelDataManager.Instance.IsWantedIndexCanBePlay(index))
            {
                GameManager.Instance.CurrentLevel = LevelDataManager.Instance.RandomWantedLevelByIndex(index);
                m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
                CloseInfoPanel();
                RefreshGird();

                m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
            }
            else
            {
                GameUIManager.Instance.ShowMessage(GameUtility.GetFormatString(StringType.EnergyLvUp_NeedLevel, index * 200));
            }
        }

        public void OnStartButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            // Checks run in order: plays left, then enemies to fight, then energy.
            // Unlimited-energy time skips the energy check.
            if(m_CanStartTime <= 0)
            {
                BuyTime();
            }
            else
            {
                if (m_CurrentLevelData.GetWantedCanPlayEnemyCount() <= 0)
                {
                    GameUIManager.Instance.ShowMessage("error, enemy count is 0");
                    return;
                }

                if ((int)UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost || UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
                {
                    if (!m_EnergyImage.enabled)
                    {
                        EnergyFly();
                        DoSomethingWhenEnterBattle();
                    }
                }
                else
                {
                    GameUIManager.Instance.OnOpenEnergyPanel(OnBuyEnergyCallBack);
                }
            }
        }

        /// <summary>
        /// Rechecks only the energy amount; if it is still short, nothing happens and the player
        /// must press start again.
        /// </summary>
        void OnBuyEnergyCallBack()
        {
            if ((int)UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost)
            {
                if (!m_EnergyImage.enabled)
                {
                    EnergyFly();
                    DoSomethingWhenEnterBattle();
                }
            }
        }
        /// <summary>
        /// Energy is charged unless unlimited time is active. The play is counted and saved here,
        /// before the battle loads, so leaving during the flight still uses it up.
        /// </summary>
        void DoSomethingWhenEnterBattle()
        {
            if (!UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
            {
                UserDataManager.Instance.AddEnergy(-m_CurrentLevelData.LevelCost);
            }
            AudioManager.Instance.Play(AudioType.Audio_LevelStart);


            GameAnalysisManager.Instance.SendWantedStart();
            UserDataManager.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.PlayWantedLevel);
            UserDataManager.Instance.UserInfoData.WantedStartTime += 1;
            UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
        }


        /// <summary>
        /// Locks the screen for the whole flight; FlyEnd unlocks it just before loading the battle.
        /// </summary>
        void EnergyFly()
        {
            GameUIManager.Instance.LockScreen(true, true);
            m_EnergyImage.enabled = true;
            TweenUtility.DoEaseMove(m_EnergyImage.transform, m_EnergyFlyPos, m_EnergyFlyTime, FlyEnd);
        }

        void FlyEnd()
        {
            ParticleFactory.CreatParticle(40031, m_StartButtonEnergyImage);
            UnityTimer.Instance.StartTimer(0.6f, () => {
                GameUIManager.Instance.LockScreen(false, true);
                LevelManager.Instance.LoadLevel(Level.Battle);
            });
        }

        public void OnCharButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            ClosePanelDirect(false);
            // Passes a callback that reopens this panel.
            GameUIManager.Instance.OpenCharSystemPanel(()=> {
                GameUIManager.Instance.OpenWantedPanel();
            });
        }

        public void OnBgClick()
        {
            CloseInfoPanel();
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            ChangePanelDirect(UIPanelType.AdventurePanel, () => {
                GameUIManager.Instance.OpenPanel<AdventurePanel>(UIPanelType.AdventurePanel);
            });

        }

        public void OnHelpButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            CloseInfoPanel();
            m_WantedInfoPanel.ShowPanel(UIPanelType.None, true, true);
        }
        public void OnRankButtonClick()
        {
            m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
            m_RankPanel.ShowPanel(UIPanelType.None, true, true);
        }
        protected override void DoSomethingAfterCloseAnim()
        {
            m_Gird.ClearData(true);
        }
        /// <summary>
        /// Unlike BuyTime, a purchase here only refreshes the counts and does not start the level.
        /// </summary>
        public void OnBuyTimeButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            if (m_CanStartTime <= 0)
            {
                int cur = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int uplimit = GameConfigDataManager.Instance.WantedCanBuyTime;
                if (cur < uplimit)
                {
                    GameUIManager.Instance.OpenBuyTimePanel(cur, uplimit, ThisPanel, RefreshTime);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                }
            }
        }

        void BuyTime()
        {
            if (m_CanStartTime <= 0)
            {
                int cur = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int uplimit = GameConfigDataManager.Instance.WantedCanBuyTime;
                if (cur < uplimit)
                {
                    GameUIManager.Instance.OpenBuyTimePanel(cur, uplimit, ThisPanel, OnBuyTimeSuccess);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                }
            }
        }
        /// <summary>
        /// RefreshTime must run first so m_CanStartTime is positive. Otherwise OnStartButtonClick
        /// would route straight back to BuyTime.
        /// </summary>
        void OnBuyTimeSuccess()
        {
            RefreshTime();
            OnStartButtonClick();
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            if (UserDataManager.Instance.UserLevelData.HadNewWantedEnemy)
            {
                GameUIManager.Instance.OpenTipMessagePanel(StringType.Wanted_UnLockTitle, StringType.Wanted_UnLockText,null);
                GameUIManager.Instance.LockScreen(false, true);
                UserDataManager.Instance.UserLevelData.ShowUnLockWantedEnemy();
            }
        }

        /// <summary>
        /// Finds the item by reference to its WantedData; the first match wins.
        /// </summary>
        void OnEnemyClick(WantedData data)
        {

            for(int i = 0; i < m_Gird.Items.Count; i++)
            {
                WantedItem item = (WantedItem)m_Gird.Items[i];
                if(item.Data.Data == data)
                {
                    RefreshWantedInfo(data, item.transform.localPosition);
                    return;
                }
            }
        }

        /// <summary>
        /// The item position plus the content offset gives a position in the viewport, then it is
        /// raised by halfsize.y + 149. If either edge passes ±320, the popup shifts by the overflow
        /// and the arrow moves the opposite way to keep pointing at the item. Example: half width
        /// 150 and item x 250 give overflow 80, so the popup sits at 170 with the arrow at +80.
        /// </summary>
        void RefreshWantedInfo(WantedData data, Vector3 itempos)
        {
            var halfsize = m_WantedInfo.GetPanelHalfSize();
            var min = new Vector3(71,149, 0);
            var changepos = itempos + m_Gird.ContentLocalPosition;
            float topmax = halfsize.y + min.y;
            changepos = changepos + new Vector3(0,topmax,0);

            float left = (changepos.x + halfsize.x) - 320;
            float right = (changepos.x - halfsize.x) + 320;
            if (left > 0)
            {
                changepos -= new Vector3(left, 0, 0);
                m_WantedInfo.SetArrow(left);
            }
            else if (right < 0)
            {
                changepos -= new Vector3(right, 0, 0);
                m_WantedInfo.SetArrow(right);
            }
            else
            {
                m_WantedInfo.SetArrow(0);
            }

            
            m_WantedInfo.transform.localPosition = changepos;
            m_WantedInfo.InitInfo(data);
        }

        void CloseInfoPanel()
        {
            m_WantedInfo.ClosePanel();
        }

        /// <summary>
        /// Registered as the grid drag callback, so any scroll closes the popup.
        /// </summary>
        public void OnDragGird()
        {
            CloseInfoPanel();
        }

        public void OnClickReplayButton()
        {

        }
    }
}
