/*
 * Keeps the coin, cash and energy header in step with the user's currency data. Coin and cash are
 * rewritten whenever RefreshUserCurrencyHandler fires, each value shown on two labels with large
 * numbers abbreviated. Energy is polled instead. If the energy label is active at Start, Update
 * refreshes it about once a second, showing either the unlimited-energy countdown or current over
 * maximum energy with a regen timer.
 */
using UnityEngine;
using PelviRio.UI;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class UICurrencyPanel : UIPanelBase
    {
        public Text m_Coin1;
        public Text m_Cash1;
        public Text m_Energy;
        public Text m_Cash2;
        public Text m_Coin2;
        public Text m_EnergyReplyTime;

        public Image m_UnLimitEnergy;
        public Image m_NormalEnergyBg;

        public GameObject m_UnLimitEnergyBg;

        public GameObject m_Type1;
        public GameObject m_Type2;
        public GameObject m_EnergyReplyObj;

        private CurrencyType m_SelectType = CurrencyType.ShowAll;

        private float m_Timer;
        private bool m_ShowEnergy;
        public CurrencyType SelectType
        {
            get { return m_SelectType; }
        }

        void Start()
        {
            // Counts are filled before subscribing, so values set before the panel existed are
            // shown.
            Refresh(this, null);
            RegisterEvent();
            // This check runs only once: a missing or hidden energy label at start turns off every
            // energy update for the panel's life.
            if (m_Energy != null && m_Energy.gameObject.activeSelf)
            {
                m_ShowEnergy = true;
            }
            else
            {
                m_ShowEnergy = false;
            }
            RefreshEnergy();
        }

        void Update()
        {
            if (m_ShowEnergy)
            {
                m_Timer += Time.deltaTime;
                // The timer resets to zero instead of subtracting one second, so each refresh
                // comes slightly more than a second after the previous one.
                if (m_Timer > 1f)
                {
                    m_Timer = 0;
                    RefreshEnergy();
                }
            }
        }

        /// <summary>
        /// Unity calls OnEnable before the first Start, while m_ShowEnergy is still false, so this
        /// only takes effect on later re-enables.
        /// </summary>
        void OnEnable()
        {
            RefreshEnergy();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        public void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.RefreshUserCurrencyHandler += Refresh;
        }

        public void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshUserCurrencyHandler -= Refresh;
            }
        }

        public void OnCoinButtonDown()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Coin);
        }

        public void OnCashButtonDown()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Item);
        }

        public void OnEnergyButtonDown()
        {
            // During unlimited energy the button does nothing, not even the click sound.
            if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                Singleton<GameUIManager>.Instance.OnOpenEnergyPanel(null);
            }
        }

        private void Refresh(object obj, System.EventArgs arg)
        {
            UserCurrencyData data = Singleton<UserDataManager>.Instance.UserCurrencyData;
            string count = GetStringForCount((int)data.Coin);
            string count2 = GetStringForCount((int)data.Cash);
            m_Coin1.text = count;
            m_Coin2.text = count;
            m_Cash1.text = count2;
            m_Cash2.text = count2;
        }

        private void RefreshEnergy()
        {
            if (m_ShowEnergy)
            {
                System.TimeSpan timeSpan = Singleton<UserDataManager>.Instance.UserCurrencyData.LeftUnLimitEnergyTime();
                // Any positive remaining unlimited time switches the label to a countdown and
                // hides the regen timer.
                bool isUnlimit = timeSpan.TotalSeconds > 0;

                m_UnLimitEnergy.enabled = isUnlimit;
                m_UnLimitEnergyBg.SetActive(isUnlimit);
                m_NormalEnergyBg.enabled = !isUnlimit;
                if (isUnlimit)
                {
                    m_Energy.text = GameUtility.ShowTimeSpanString(timeSpan, false);
                    m_EnergyReplyObj.SetActive(false);
                }
                else
                {
                    int energy = (int)Singleton<UserDataManager>.Instance.UserCurrencyData.Energy;
                    int maxEnergy = Singleton<UserDataManager>.Instance.UserCurrencyData.GetMaxEnergy();
                    m_Energy.text = string.Format("{0}/{1}", energy, maxEnergy);
                    // The regen countdown shows only below maximum, for example at 3/5 but not at
                    // 5/5.
                    bool isShowReplyTime = energy < maxEnergy ? true : false;
                    m_EnergyReplyObj.SetActive(isShowReplyTime);
                    if (isShowReplyTime)
                    {
                        System.TimeSpan lefttime = Singleton<EnergyManager>.Instance.LastOneEnergyTime;
                        m_EnergyReplyTime.text = GameUtility.ShowTimeSpanString(lefttime, false);
                    }
                }
            }
        }

        /// <summary>
        /// Integer division truncates, so 1,234,567 shows as 123万 and 250,000,000 as 2亿. Values up
        /// to 999,999 are shown in full.
        /// </summary>
        private string GetStringForCount(int count)
        {
            string tempCountStr = string.Empty;
            if (count > 99999999)
            {
                count = count / 100000000;
                tempCountStr = string.Format("{0}亿", count);
            }
            else if (count > 999999)
            {
                count = count / 10000;
                tempCountStr = string.Format("{0}万", count);
            }
            else
            {
                tempCountStr = count.ToString();
            }
            return tempCountStr;
        }
    }
}
