/*
 * Drives the world-map main screen: its entry buttons, the current scene's star count and name,
 * the unlock clouds and the show/hide animations. InitUI must be called with the world manager.
 * Its first call stores the manager and runs one-time setup, and every call refreshes the scene
 * header and clouds. The main UI animation follows ShowMainUIAnimHandler events, and hiding it
 * also closes the more-menu. Button handlers open other panels through GameUIManager.
 */
using UnityEngine;
using Garvibex.World;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class WorldMainPanel : UIPanelBase
    {
        /// <summary>
        /// Seconds between starting the more-button open animation and announcing the menu panel as
        /// shown.
        /// </summary>
        public float m_BottomMenuOpenTime = 0.3f;
        public RectTransform m_SlotButton;
        public RectTransform m_AdButton;
        public Text m_StarCount;
        public Text m_MaxStarCount;
        public Text m_SceneName;
        public UnLockCloud m_UnLockCloud;
        public Animator m_MainUIAnimation;
        public Animator m_MoreButtonAnimation;

        public RectTransform m_NewPlayerGiftButton;
        public Text m_NewPlayerGiftButtonText;
        public Text m_NewPlayerGiftTipText;

        private Garvibex.World.WorldMain m_WorldManager;
        private bool m_IsMoreMenuShow;
        private LevelScene m_CurrentLevelScene;
        /// <summary>
        /// Set at the end of InitPanel so the setup in InitUI runs only once.
        /// </summary>
        private bool m_IsInitOk;

        void InitPanel()
        {
            RegistEvent();
            InitSlotButton();
            InitAdButton();
            InitNewPlayerGiftButton();
            ShowPanelDirect(UIPanelType.WorldMain, false);
            Singleton<AudioManager>.Instance.ChangeBackgroundMusic(AudioType.Background_World);
            m_IsInitOk = true;
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        void RegistEvent()
        {
            Singleton<EventSystem>.Instance.ShowMainUIAnimHandler += ShowMianUIAnim;
        }

        void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.ShowMainUIAnimHandler -= ShowMianUIAnim;
            }
        }

        public void InitUI(Garvibex.World.WorldMain manager)
        {
            if (!m_IsInitOk)
            {
                m_WorldManager = manager;
                InitPanel();
                m_UnLockCloud.Init();
            }
            RefreshUIByWorldMnager();
        }

        void InitSlotButton()
        {
            // The slot button is visible only while IsActiveOpen reports the slot activity open.
            m_SlotButton.gameObject.SetActive(ActiveDataManager.Instance.IsActiveOpen(ActiveType.Slot, true));
        }

        void InitAdButton()
        {
            // Only ever shows the ad button; this method never hides one that is already visible.
            if (Singleton<AdManager>.Instance.IsReady())
            {
                m_AdButton.gameObject.SetActive(true);
            }
        }

        void InitNewPlayerGiftButton()
        {
            // Offers the first unbought pack, OneRMBBuy before SixRMBBuy. When both are bought,
            // the gift button is hidden and the ad and slot buttons take its vertical position.
            ActiveType show = ActiveType.None;
            if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy())
            {
                show = ActiveType.OneRMBBuy;
            }
            else if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSixRMBHadBuy())
            {
                show = ActiveType.SixRMBBuy;
            }
            else
            {
                m_AdButton.anchoredPosition = new Vector2(m_AdButton.anchoredPosition.x, m_NewPlayerGiftButton.anchoredPosition.y);
                m_SlotButton.anchoredPosition = new Vector2(m_SlotButton.anchoredPosition.x, m_NewPlayerGiftButton.anchoredPosition.y);
            }

            if(show != ActiveType.None)
            {
                m_NewPlayerGiftButton.gameObject.SetActive(true);
                ActiveData data = ActiveDataManager.Instance.GetActiveDataByType(show, false);
                // Without activity data the button still shows, keeping its existing texts.
                if(data != null)
                {
                    m_NewPlayerGiftButtonText.text = data.ActiveName;
                    m_NewPlayerGiftTipText.text = data.ActiveTip;
                }
            }
            else
            {
                m_NewPlayerGiftButton.gameObject.SetActive(false);
            }

        }

        public void RefreshUIByWorldMnager()
        {
            if (m_WorldManager != null)
            {
                LevelScene level = m_WorldManager.GetCurrentLevelScene();
                // Header texts change only when the scene changes and is non-zero, while the
                // clouds are refreshed on every call.
                if (level != m_CurrentLevelScene && level != 0)
                {
                    m_CurrentLevelScene = level;
                    m_StarCount.text = Singleton<UserDataManager>.Instance.UserLevelData.GetLevelSceneStarCount(m_CurrentLevelScene).ToString();
                    // Maximum stars are three per level, so 12 levels give 36.
                    m_MaxStarCount.text = (LevelDataManager.Instance.GetLevelCountByScene(m_CurrentLevelScene) * 3).ToString();
                    m_SceneName.text = LevelSceneDataManager.Instance.GetSceneName(m_CurrentLevelScene);
                }
                RefreshUnLockShow();
            }   
        }

        public void OnMoreButtonClick()
        {
            // Opening plays the animation and, after m_BottomMenuOpenTime, fires a panel-shown
            // event for the more-menu panel. Closing only plays the close animation.
            m_IsMoreMenuShow = !m_IsMoreMenuShow;
            if (m_IsMoreMenuShow)
            {
                m_MoreButtonAnimation.Play("MoreButton_Open");
                Singleton<UnityTimer>.Instance.StartTimer(m_BottomMenuOpenTime, () =>
                {
                    PanelShowedArg arg = new PanelShowedArg();
                    arg.isShow = true;
                    arg.type = UIPanelType.MoreButtonMenuPanel;
                    Singleton<EventSystem>.Instance.FirePanelShowedEvent(this, arg);
                });
            }
            else
            {
                m_MoreButtonAnimation.Play("MoreButton_Close");
            }      
        }

        public void OnCharButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenCharSystemPanel();
        }

        public void OnPackageButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<PackagePanel>(UIPanelType.PackagePanel);
        }

        public void OnNoticeButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<SystemNoticePanel>(UIPanelType.SystemNoticePanel);
        }

        public void OnCharStoreButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<CharStorePanel>(UIPanelType.CharStorePanel);
        }

        public void OnCallStoreButtonClick()
        {
            // The call store opens only with server time or during the tutorial; otherwise a
            // network-needed message is shown.
            if (Singleton<TimeManager>.Instance.HadServerTime() || Singleton<GameUIManager>.Instance.InTutorial)
            {
                Singleton<GameUIManager>.Instance.OpenCallStorePanel(null);
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }

        public void OnStoreButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Cash);
        }

        public void OnStarQuestButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<StarQuestPanel>(UIPanelType.StarQuestPanel);
        }

        public void OnTaskButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<TaskPanel>(UIPanelType.TaskPanel);
        }

        public void OnFriendButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<FriendPanel>(UIPanelType.FriendPanel);
        }

        public void OnSettingButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<SettingPanel>(UIPanelType.SettingPanel);
        }

        public void OnAdButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenAdPanel();
        }

        public void OnSlotButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenSlotPanel();
        }

        public void OnNewPlayerGiftButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<NewPlayerGiftPanel>(UIPanelType.NewPlayerGiftPanel);
        }

        public void OnAdventureButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<AdventurePanel>(UIPanelType.AdventurePanel);
        }

        public void UnLockAnim()
        {
            m_UnLockCloud.UnLockAnim();
        }

        void ShowMianUIAnim(object obj,ShowMainUIAnimArg arg)
        {
            if(arg.IsShow)
            {
                PlayAnim("Tubiaodanru");
            }
            else
            {
                PlayAnim("Tubiaodanchu");
                // Hiding the main UI also folds the more-menu if it is open.
                CloseMoreMenu();
            }
        }

        public void CloseMoreMenu()
        {
            // Reuses the toggle so closing goes through the same animation; a closed menu is left
            // alone.
            if(m_IsMoreMenuShow)
            {
                OnMoreButtonClick();
            }
        }

        void PlayAnim(string animname)
        {
            if (m_MainUIAnimation != null)
            {
                m_MainUIAnimation.Play(animname);
            }
            else
            {
                GameDebug.LogError("WorldMainUI Animator is NULL!");
            }
        }

        private void RefreshUnLockShow()
        {
            // Passes the world manager's lock progress to the clouds. It is called only from
            // RefreshUIByWorldMnager after the manager is checked for null.
            m_UnLockCloud.RefreshLock(m_WorldManager.LevelLockT);
        }
    }
}
