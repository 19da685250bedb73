/*
 * Energy popup: shows current and maximum energy with refill timers, sells a full refill for
 * coins, and lists energy item slots. It also upgrades the energy level, which sets the maximum.
 * Update redraws the energy figures every frame. The level-up section and item slots are drawn
 * only by InitPanel and after changes. A level-up is unlocked by coins, by reaching a stage index,
 * or by a store purchase. For a purchase, the product id is remembered so that the success event,
 * subscribed in Start, redraws only for that product.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class EnergyPanel : UIPanelBase
    {
        public Text m_EnergyValue;
        public Text m_ReplyOneEnergyText;
        public Text m_ReplyAllEnergyText;
        public Text m_MaxOneEnergyText;
        public Text m_MaxAllEnergyText;
        public GameObject m_NotMaxOneEnergy;
        public GameObject m_NotMaxAllEnergy;
        public GameObject m_BuyEnergyObj;
        public Text m_BuyEnergyNeed;
        public GameObject m_ContinueGameObj;
        public Text m_NowMaxEnergy;
        public Text m_LvUpMaxEnergy;
        public Text m_BuyLvupNeedText;
        public Text m_LvupNeedLevelText;
        public Text m_LvupAddValue;
        public IAPPriceLoader m_RMBValue;
        public GameObject m_CoinObj;
        public GameObject m_LvObj;
        public GameObject m_RMBObj;
        public GameObject m_NeedLvUpObj;
        public GameObject m_LvMaxObj;
        public GameObject m_LvUpButton;
        public List<EnergyItem> m_Items = new List<EnergyItem>();
        /// <summary>
        /// Product id of a level-up purchase in progress. RefershEnergyLv clears it, so a success
        /// event matches only purchases started since the last redraw.
        /// </summary>
        private string m_CurrentBuySomething = string.Empty;

        /// <summary>
        /// Only redraws the level section; this handler does not change the energy level.
        /// </summary>
        private void BuySomethingEventCallBack(object obj, BuySomethingSuccessArg arg)
        {
            if (m_CurrentBuySomething == arg.ProductId)
            {
                this.RefershEnergyLv();
            }
        }

        private void Update()
        {
            this.RefershEnergy();
        }

        /// <summary>
        /// Must be called by whoever opens the panel, because Start only subscribes the purchase
        /// event and Update only covers the energy numbers.
        /// </summary>
        public void InitPanel()
        {
            this.RefreshItem();
            this.RefershEnergyLv();
        }

        public void OnBuyEnergyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Energy is truncated to int. Example: energy 3, maximum 10 and BuyEnergyCoin 20 give
            // a cost of (10-3)*20 = 140 coins. The charge happens only if the user has at least
            // 140, and the refill then adds exactly 7.
            int num = (int) Singleton<UserDataManager>.Instance.UserCurrencyData.Energy;
            int maxEnergy = Singleton<UserDataManager>.Instance.UserCurrencyData.GetMaxEnergy();
            if (num < maxEnergy)
            {
                int num3 = (maxEnergy - num) * GameConfigDataManager.Instance.BuyEnergyCoin;
                // A cost of zero or less counts as not affordable and opens the coin shortage
                // panel.
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= num3 && num3 > 0)
                {
                    Singleton<GameAnalysisManager>.Instance.SendBuyAllEnergyEvent(num3);
                    Singleton<UserDataManager>.Instance.AddCoin(-num3, false, true);
                    Singleton<UserDataManager>.Instance.AddEnergy(maxEnergy - num, true, true);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.Default, 0);
                }
            }
            else
            {
                // When energy is already full, the button just closes the panel.
                this.OnExitButtonClick();
            }
        }

        public void OnItemUseButtonClick(int index)
        {
            if (index < this.m_Items.Count)
            {
                this.m_Items[index].OnButtonClick();
            }
        }

        /// <summary>
        /// Follows the next level's unlock rule. If the current or next level has no data, for
        /// example at the top level, nothing happens.
        /// </summary>
        public void OnLvUpEnergyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            int energyLv = (int) Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv;
            EnergyLvData data = EnergyLvDataManager.Instance.GetData(energyLv);
            EnergyLvData data2 = EnergyLvDataManager.Instance.GetData(energyLv + 1);
            if ((data != null) && (data2 != null))
            {
                if (data2.UnLockType == UnLockEnergyLvType.Coin)
                {
                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= data2.UnLockValue && data2.UnLockValue > 0)
                    {
                        // Coin unlock steps, in order: deduct the coins, raise the level, save
                        // currency to file, redraw the panel, then upload everything.
                        Singleton<UserDataManager>.Instance.AddCoin(-data2.UnLockValue, false, true);
                        Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv += 1;
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                        this.RefershEnergyLv();
                        Singleton<UserDataManager>.Instance.UploadAll(false, false, true);
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.Default, 0);
                    }
                }
                else if (data2.UnLockType == UnLockEnergyLvType.Level)
                {
                    // A stage unlock costs nothing. When the stage index is below the requirement,
                    // the click does nothing.
                    if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= data2.UnLockValue)
                    {
                        Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv += 1;
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                        this.RefershEnergyLv();
                        Singleton<UserDataManager>.Instance.UploadAll(false, false, true);
                    }
                }
                else if (data2.UnLockType == UnLockEnergyLvType.RMB)
                {
                    // The product id must be stored before the purchase starts, so the success
                    // callback can match it.
                    this.m_CurrentBuySomething = data2.RMBProductId;
                    Singleton<PlatFormManager>.Instance.StartBuySomething(data2.RMBProductId);
                }
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            base.ClosePanel();
        }

        private void OnDestroy()
        {
            this.UnRegistEvent();
        }

        /// <summary>
        /// Runs every frame. flag means energy is below the maximum. In that case it shows the buy
        /// and not-full sections with the countdowns and the refill cost. At or above the maximum,
        /// those are hidden in favour of the continue section and the full labels.
        /// </summary>
        private void RefershEnergy()
        {
            int num = (int) Singleton<UserDataManager>.Instance.UserCurrencyData.Energy;
            int maxEnergy = Singleton<UserDataManager>.Instance.UserCurrencyData.GetMaxEnergy();
            this.m_EnergyValue.text = string.Format("{0}/{1}", num, maxEnergy);
            bool flag = num < maxEnergy;
            this.m_BuyEnergyObj.SetActive(flag);
            this.m_ContinueGameObj.SetActive(!flag);
            this.m_NotMaxOneEnergy.SetActive(flag);
            this.m_NotMaxAllEnergy.SetActive(flag);
            this.m_MaxOneEnergyText.enabled = !flag;
            this.m_MaxAllEnergyText.enabled = !flag;
            if (flag)
            {
                TimeSpan lastOneEnergyTime = Singleton<EnergyManager>.Instance.LastOneEnergyTime;
                TimeSpan lastAllEnergyTime = Singleton<EnergyManager>.Instance.LastAllEnergyTime;
                this.m_ReplyOneEnergyText.text = GameUtility.ShowTimeSpanString(lastOneEnergyTime, false);
                this.m_ReplyAllEnergyText.text = GameUtility.ShowTimeSpanString(lastAllEnergyTime, true);
                this.m_BuyEnergyNeed.text = ((maxEnergy - num) * GameConfigDataManager.Instance.BuyEnergyCoin).ToString();
            }
        }

        /// <summary>
        /// With no data for the current level, nothing is redrawn. Example: a maximum of 30 now and
        /// 35 at the next level shows 30, 35 and "+5". Only the cost widget for the next level's
        /// unlock type is turned on. AddNewMask gets true only for a stage unlock whose stage is
        /// already reached.
        /// </summary>
        private void RefershEnergyLv()
        {
            int energyLv = (int) Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv;
            EnergyLvData data = EnergyLvDataManager.Instance.GetData(energyLv);
            EnergyLvData data2 = EnergyLvDataManager.Instance.GetData(energyLv + 1);
            if (data != null)
            {
                this.m_CurrentBuySomething = string.Empty;
                bool flag = data2 == null;
                this.m_NeedLvUpObj.SetActive(!flag);
                this.m_LvMaxObj.SetActive(flag);
                if (!flag)
                {
                    this.m_CoinObj.SetActive(false);
                    this.m_LvObj.SetActive(false);
                    this.m_RMBObj.SetActive(false);
                    this.m_NowMaxEnergy.text = data.MaxEnergy.ToString();
                    this.m_LvUpMaxEnergy.text = data2.MaxEnergy.ToString();
                    this.m_LvupAddValue.text = string.Format("+{0}", data2.MaxEnergy - data.MaxEnergy);
                    if (data2.UnLockType == UnLockEnergyLvType.Coin)
                    {
                        this.m_CoinObj.SetActive(true);
                        this.m_BuyLvupNeedText.text = data2.UnLockValue.ToString();
                        this.m_LvupNeedLevelText.text = string.Empty;
                        GameUtility.AddNewMask(this.m_LvUpButton, false);
                    }
                    else if (data2.UnLockType == UnLockEnergyLvType.Level)
                    {
                        this.m_LvObj.SetActive(true);
                        if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= data2.UnLockValue)
                        {
                            this.m_LvupNeedLevelText.text = GameUtility.GetString(StringType.EnergyLvUp_Free);
                            GameUtility.AddNewMask(this.m_LvUpButton, true);
                        }
                        else
                        {
                            this.m_LvupNeedLevelText.text = string.Format(GameUtility.GetString(StringType.EnergyLvUp_NeedLevel), data2.UnLockValue);
                            GameUtility.AddNewMask(this.m_LvUpButton, false);
                        }
                    }
                    else if (data2.UnLockType == UnLockEnergyLvType.RMB)
                    {
                        GameUtility.AddNewMask(this.m_LvUpButton, false);
                        this.m_RMBObj.SetActive(true);
                        // Giving the price loader the product id refreshes its price text at once.
                        this.m_RMBValue.Init(data2.RMBProductId);
                    }
                }
            }
        }

        private void RefreshItem()
        {
            for (int index = 0; index < this.m_Items.Count; index++)
            {
                this.m_Items[index].Refresh();
            }
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.BuySomethingSuccessHandler += new EventHandler<BuySomethingSuccessArg>(this.BuySomethingEventCallBack);
        }

        /// <summary>
        /// The subscription is made here and removed in OnDestroy, so it lasts for the lifetime of
        /// the panel object rather than for each opening.
        /// </summary>
        private void Start()
        {
            this.RegistEvent();
        }

        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.BuySomethingSuccessHandler -= new EventHandler<BuySomethingSuccessArg>(this.BuySomethingEventCallBack);
            }
        }
    }
}
