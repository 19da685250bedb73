/*
 * Runs the reward-ad panel: the player watches an ad through AdManager and, on a successful show,
 * receives one random slot reward from AdDataManager. The panel listens to the global ad callback
 * for its whole lifetime, and m_InAd marks whether the pending ad was requested here.
 * RefreshRewardState derives the count label, button state and countdown from the user's play
 * count and cooldown, and Update repeats it each second while a cooldown runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class AdPanel : UIPanelBase
    {
        public Button m_Button;
        public Text m_StateValue;
        public Animator m_SlotAnim;
        public Text m_TimeValue;

        private ButtonAutoSize m_ButtonUtility;
        /// <summary>
        /// Set by OnDrawClick, and cleared on a handled callback, on each state refresh and after
        /// the close animation. Callbacks grant nothing while it is false.
        /// </summary>
        private bool m_InAd = false;
        private TimeSpan m_LeftTime = new TimeSpan();
        private bool m_StartTimer = false;
        private float m_Timer = 0f;

        public void Awake()
        {
            RegistEvent();
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.AdCallBackHandler += ShowAddCallBack;
        }

        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
                Singleton<EventSystem>.Instance.AdCallBackHandler -= ShowAddCallBack;
        }

        private void Update()
        {
            if (m_StartTimer)
            {
                m_Timer += Time.deltaTime;

                // Subtracting one keeps the leftover fraction: frames of 0.6 s reach 1.2, trigger
                // one refresh and carry 0.2 into the next second.
                if (m_Timer > 1f)
                {
                    m_Timer = m_Timer - 1;
                    RefreshRewardState();
                }
            }
        }


        public override void InitPanelWithOutArg()
        {
            RefreshRewardState();
            //默认不显示广告动画
            m_SlotAnim.gameObject.SetActive(false);
            ShowPanel(UIPanelType.SlotPanel, true, true);
        }

        private void RefreshRewardState()
        {
            m_InAd = false;
            int hadget = Singleton<UserDataManager>.Instance.UserInfoData.AdHadPlayTime;
            int allcount = GameConfigDataManager.Instance.AdCanPlayTime;
            // Remaining plays are clamped at zero: 5 allowed and 3 played gives 2/5, while 7
            // played gives 0/5.
            int count = Mathf.Max(0, allcount - hadget);
            if (hadget < allcount)
            {
                m_LeftTime = Singleton<UserDataManager>.Instance.UserInfoData.GetAdCanPlaySpan();

                if (m_LeftTime.TotalSeconds <= 0)
                {
                    //可以播放
                    EnableButton(true);
                    m_TimeValue.text = GameUtility.GetString(StringType.AdPanel_PlayAd);
                    // m_StartTimer is only true here after a cooldown was shown, so the new-mark
                    // refresh fires once, on the change from waiting to ready.
                    if (m_StartTimer)
                    {
                        m_StartTimer = false;
                        //可以播放广告，刷新提示按钮
                        Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.Ad);
                    }
                }
                else
                {
                    EnableButton(false);
                    m_TimeValue.text = GameUtility.GetFormatString(StringType.AdPanel_PlsWait, m_LeftTime.Minutes, m_LeftTime.Seconds);
                    m_StartTimer = true;
                }
                m_StateValue.text = string.Format("<color=#65FFFE>{0}</color>/{1}", count, allcount);
            }
            else
            {
                EnableButton(false);
                // Limit reached: the timer stops, so nothing refreshes again until
                // RefreshRewardState is called from InitPanelWithOutArg or the reward timer.
                m_StateValue.text = string.Format("<color=#FF3030>{0}</color>/{1}", count, allcount);
                m_TimeValue.text = GameUtility.GetString(StringType.AdPanel_PlayAd, StringType.AdPanel_PlayTimeLimit);
                m_StartTimer = false;
            }
        }

        public void OnItemClick(int itemid)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(itemid);
        }

        public void OnDrawClick()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }
            else
            {
                m_InAd = true;
                Singleton<AdManager>.Instance.ShowAd("GiftAd");
            }
        }

        private void ShowAddCallBack(object obj, AdCallBackArg arg)
        {
            if (m_InAd)
            {
                if (arg.ShowOk)
                {
                    // The flag is cleared before granting, so a repeated callback cannot grant a
                    // second reward. If RandomOne returns null, the flag is still cleared and
                    // nothing is given.
                    m_InAd = false;
                    SlotData data = AdDataManager.Instance.RandomOne();
                    if (data != null)
                    {
                        UserItemData get = new UserItemData(data.ItemId, data.ItemCount);
                        Singleton<UserDataManager>.Instance.AddItem(get);
                        Singleton<UserDataManager>.Instance.UserInfoData.GetAdReward();
                        Singleton<GameUIManager>.Instance.LockScreen(true, true);
                        ShowSlotAnim(data.SlotType);
                        // Input stays locked while the slot animation plays. After 2.5 s the
                        // animation is hidden, the lock is released, the reward panel opens and
                        // the counts are refreshed.
                        Singleton<UnityTimer>.Instance.StartTimer(2.5f, () =>
                        {
                            m_SlotAnim.gameObject.SetActive(false);
                            Singleton<GameUIManager>.Instance.LockScreen(false, true);
                            Singleton<GameUIManager>.Instance.OpenGetRewardPanel(get, false);
                            RefreshRewardState();
                        });
                        Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.Ad);
                    }
                }
            }
        }

        public override void OnExitButtonClick()
        {
            ClosePanel();
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            // Clearing the flag here means an ad that finishes after the panel has closed grants
            // no reward.
            m_InAd = false;
            base.DoSomethingAfterCloseAnim();
        }

        public void EnableButton(bool enable)
        {
            m_Button.interactable = enable;
            // The ButtonAutoSize lookup is cached on first use. Without that component only
            // interactable changes, and the button is not greyed.
            if (m_ButtonUtility == null)
            {
                m_ButtonUtility = m_Button.GetComponent<ButtonAutoSize>();
            }
            if (m_ButtonUtility != null)
            {
                m_ButtonUtility.SetImageButtonGray(!enable);
            }
        }

        private void ShowSlotAnim(SlotType type)
        {
            m_SlotAnim.gameObject.SetActive(true);
            // The clip name comes from the slot type's integer value, so a value of 3 plays
            // "chou3".
            string clipName = string.Format("chou{0}", (int)type);
            m_SlotAnim.Play(clipName);
        }
    }
}
