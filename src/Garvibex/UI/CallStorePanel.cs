/*
 * Runs the summon store screen: it prices the single and ten-pull draws, counts down to the next
 * free single draw, cycles showcase character art and performs the draws. Each draw takes items
 * from a normal or special lottery table and switches to the event tables while a discount event
 * is active. It then adds the items to the user's data, saves the changed data groups and uploads.
 * Finally it hands the results to CallOnePanel or CallTenPanel while the main panel is hidden.
 * OnReturnButton restores the main panel, and Update drives both the countdown and the art
 * rotation each frame.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class CallStorePanel : UIPanelBase
    {
        public CallOnePanel m_CallOnePanel;

        public CallTenPanel m_CallTenPanel;

        public GameObject m_MainPanel;

        public Text m_CallOneCost;

        public Text m_CallTenCost;

        public Text m_FreeCall;

        public Text m_FreeCallTime;

        public Text m_VerifyText;

        public GameObject m_CallTenDisCountObj;

        public Text m_CallTenDisCountText;

        public Image m_ShowCharImage;

        public float m_ShowCharChangeTime = 5;

        public List<string> m_ShowCharPrefabName;

        public float m_ShowCharDisAppearTime = 1;

        public float m_ShowCharAppearTime = 1;

        /// <summary>
        /// Fallback prices; RefreshCost overwrites both from config whenever InitPanel runs.
        /// </summary>
        private int m_CallOneNeedCoin = 100;

        private int m_CallTenNeedCoin = 900;

        /// <summary>
        /// Set only while a discount event is running, and makes draws use the event lottery
        /// tables; a config default discount lowers the price without setting it.
        /// </summary>
        private bool m_IsInDisCount = false;

        private bool m_CanFreeCall = false;

        private TimeSpan m_LeftTime = new TimeSpan();

        /// <summary>
        /// Seconds accumulated toward the next one-second countdown tick.
        /// </summary>
        private float m_Timer;

        private float m_ShowCharTimer;

        private bool m_StartShowChar = false;

        /// <summary>
        /// Index of the next showcase sprite to load; it wraps to 0 once it passes the end of the
        /// list.
        /// </summary>
        private int m_ShowCharIndex;

        public void InitPanel()
        {
            // Resets to the main view with both result panels closed, then reloads the prices, the
            // free-call state and the first showcase sprite at full opacity.
            m_MainPanel.SetActive(true);
            m_CallOnePanel.ClosePanelDirect();
            m_CallTenPanel.ClosePanelDirect();
            RefreshCost();
            RefreshFreeCall(false);
            m_ShowCharImage.color = Color.white;
            RefreshShowChar();
            ShowPanelDirect(UIPanelType.CallStorePanel, false);
            
        }

        //随机表针的刷新时间
        private void RefreshFreeCall(bool isReturn)
        {
            // During the StartGame tutorial a free call is always offered on entry. isReturn is
            // true when coming back from a result panel, and then the saved ready state is read
            // instead.
            if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.StartGame && !isReturn)
            {
                m_CanFreeCall = true;
            }
            else
            {
                m_CanFreeCall = Singleton<UserDataManager>.Instance.UserCurrencyData.IsFreeCallReady();
            }
            m_FreeCall.enabled = m_CanFreeCall;
            m_CallOneCost.enabled = !m_CanFreeCall;
            m_FreeCallTime.enabled = !m_CanFreeCall;
            // When no free call is ready, the free label is hidden, the cost and timer labels
            // show, and the countdown is reloaded from the saved remaining time.
            if (!m_CanFreeCall)
            {
                m_Timer = 0;
                m_LeftTime = Singleton<UserDataManager>.Instance.UserCurrencyData.GetFreeCallLeftTime();
                // RefreshTime subtracts a second before formatting, so it is called now only when
                // at least one second remains. Otherwise the label waits for the first Update
                // tick.
                if (m_LeftTime.TotalSeconds >= 1)
                {
                    RefreshTime();
                }
            }
        }

        private void Update()
        {
            if (!m_CanFreeCall)
            {
                m_Timer += Time.deltaTime;
                // Subtracting 1 rather than zeroing keeps the leftover fraction, so ticks stay in
                // step with real seconds even when frame times vary.
                if (m_Timer > 1)
                {
                    m_Timer -= 1;
                    RefreshTime();
                }
            }

            // Showcase art only rotates after the open animation has finished and while the main
            // panel is visible.
            if (m_StartShowChar && m_MainPanel.activeSelf)
            {
                m_ShowCharTimer += Time.deltaTime;
                if (m_ShowCharTimer > m_ShowCharChangeTime)
                {
                    m_ShowCharTimer = 0;
                    StartChangeChar();
                }
            }
        }

        private void RefreshTime()
        {
            // Each call counts down one second before formatting. With 3725 seconds left it shows
            // 1 hour 2 minutes 4 seconds; with no whole hour it shows only minutes and seconds.
            m_LeftTime -= new TimeSpan(0, 0, 1);
            if (m_LeftTime.TotalSeconds >= 0)
            {
                if (m_LeftTime.Hours > 0)
                {
                    m_FreeCallTime.text = string.Format(GameUtility.GetString(StringType.CallStore_FreeTime_HadHour), (long)m_LeftTime.TotalHours, m_LeftTime.Minutes, m_LeftTime.Seconds);
                }
                else
                {
                    m_FreeCallTime.text = string.Format(GameUtility.GetString(StringType.CallStore_FreeTime_NoHour), m_LeftTime.Minutes, m_LeftTime.Seconds);
                }
            }
            else
            {
                // Once the countdown passes zero, the ready state is re-read. This hides the timer
                // if the free call became ready, or restarts the countdown if it did not.
                RefreshFreeCall(false);
            }
        }

        private void RefreshCost()
        {
            m_CallOneNeedCoin = GameConfigDataManager.Instance.CallOneStoreCost;
            m_CallTenNeedCoin = GameConfigDataManager.Instance.CallTenStoreCost;
            ActiveData data = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.CallDisCount, true);
            if (data != null)
            {
                // ActiveArg1 is read as tenths of the price: a base of 900 with argument 8 gives
                // (int)(900 * 8 * 0.1) = 720, and the cast drops any fraction. Only the ten-draw
                // price is discounted.
                m_CallTenNeedCoin = (int)(m_CallTenNeedCoin * data.ActiveArg1 * 0.1f);
                m_CallTenDisCountObj.SetActive(true);
                m_CallTenDisCountText.text = data.ActiveTip;
                m_IsInDisCount = true;
            }
            else if (GameConfigDataManager.Instance.CallTenDefaultDisCount != 0)
            {
                // The config default discount is applied only when no event is active, and it
                // leaves the draw tables unchanged.
                m_CallTenNeedCoin = (int)(m_CallTenNeedCoin * GameConfigDataManager.Instance.CallTenDefaultDisCount * 0.1f);
                m_CallTenDisCountObj.SetActive(true);
                m_CallTenDisCountText.text = GameConfigDataManager.Instance.CallTenDisCountString;
                m_IsInDisCount = false;
            }
            else
            {
                m_CallTenDisCountObj.SetActive(false);
                m_IsInDisCount = false;
            }
            m_CallOneCost.text = m_CallOneNeedCoin.ToString();
            m_CallTenCost.text = m_CallTenNeedCoin.ToString();
        }

        private void StartChangeChar()
        {
            // Fades the image out, swaps to the next sprite once it is invisible, then fades back
            // in; DoSomethingAfterCloseAnim kills these tweens when the panel closes.
            m_ShowCharImage.DOFade(0, m_ShowCharDisAppearTime).OnComplete(() =>
            {
                RefreshShowChar();
                m_ShowCharImage.DOFade(1, m_ShowCharAppearTime);
            });
        }

        private void RefreshShowChar()
        {
            if (m_ShowCharIndex >= m_ShowCharPrefabName.Count)
            {
                m_ShowCharIndex = 0;
            }
            // The second check covers an empty list: nothing is loaded and the index stays 0.
            if (m_ShowCharIndex < m_ShowCharPrefabName.Count)
            {
                string prefabName = m_ShowCharPrefabName[m_ShowCharIndex];
                SpriteUtility.GetLocalizeSprite(m_ShowCharImage, prefabName, true);
                m_ShowCharIndex++;
            }
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            m_StartShowChar = true;
            base.DoSomethingAfterOpenAnim();
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            m_StartShowChar = false;
            m_ShowCharImage.DOKill();
            base.DoSomethingAfterCloseAnim();
        }

        public void OnReturnButton()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The free-call state is reloaded only when coming back from a result panel. isReturn
            // is true then, so the tutorial override does not apply. Draw handlers also call this
            // first to close any open result panel.
            if (!m_MainPanel.activeSelf)
            {
                m_MainPanel.SetActive(true);
                RefreshFreeCall(true);
            }
            m_CallOnePanel.ClosePanelDirect();
            m_CallTenPanel.ClosePanelDirect();
        }

        public override void OnExitButtonClick()
        {
            ClosePanelDirect(true);
        }

        public void OnCallOneButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The tutorial branch builds UserItemData(99002, 1) and shows it in the single-draw
            // panel. It calls no AddItem, spends no coin and does not touch the free-call timer.
            if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.StartGame)
            {
                UserItemData data = new UserItemData(99002, 1);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                CallStoreItemData storeitem = new CallStoreItemData(data, null);
                m_CallOnePanel.InitPanel(storeitem, m_CallOneNeedCoin);
                m_MainPanel.SetActive(false);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
            }
            else if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsFreeCallReady())
            {
                OnReturnButton();
                UserItemData data = null;
                // The first single draw ever comes from the first-call table, and a saved flag
                // makes sure that happens only once.
                if (!Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallOne)
                {
                    data = FirCallOneDataManager.Instance.RandomOne();
                    Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallOne = true;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                }
                else if (Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount > 15)
                {
                    data = GetRandomItemFromSpeLottery();
                    Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount = 0;
                }
                else
                {
                    data = GetRandomItemFromLottery();
                    Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount++;
                }
                // If the table returned nothing, no timer, item, save or upload happens, and the
                // main panel stays visible.
                if (data != null)
                {
                    // Starting the free-call timer before RefreshFreeCall makes the new countdown
                    // show right away.
                    Singleton<UserDataManager>.Instance.UserCurrencyData.SetFreeCallTime();
                    RefreshFreeCall(false);
                    UserItemData piecedata = Singleton<UserDataManager>.Instance.AddItem(data);
                    // Free and paid single draws each also grant one energy item.
                    Singleton<UserDataManager>.Instance.AddItem(GameUtility.SmEnergyItem, 1);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    CallStoreItemData storeitem = new CallStoreItemData(data, piecedata);
                    if (data.Data.ItemType == ItemType.Character && piecedata == null)
                    {
                        //如果得到的城是新城，则需要存储Character表
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                    }
                    else
                    {
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                    }
                    m_CallOnePanel.InitPanel(storeitem, m_CallOneNeedCoin);
                    m_MainPanel.SetActive(false);
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
                    // The upload follows the local saves. The analytics event records a cost of 0
                    // for a free draw.
                    Singleton<UserDataManager>.Instance.UploadAll(false, false, true);
                    Singleton<GameAnalysisManager>.Instance.SendCallStoreCallOneEvent(data, 0);
                }
            }
            else if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_CallOneNeedCoin && m_CallOneNeedCoin > 0)
            {
                OnReturnButton();
                UserItemData data = null;
                // The paid path increments before checking. When the counter goes from 14 to 15
                // the draw uses the special lottery and the counter resets to 0. A paid first-call
                // draw is also counted.
                Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount++;
                if (!Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallOne)
                {
                    data = FirCallOneDataManager.Instance.RandomOne();
                    Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallOne = true;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                }
                else if (Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount > 14)
                {
                    data = GetRandomItemFromSpeLottery();
                    Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount = 0;
                }
                else
                {
                    data = GetRandomItemFromLottery();
                }
                if (data != null)
                {
                    // Coins are spent only once a draw has actually produced an item.
                    Singleton<UserDataManager>.Instance.AddCoin(-m_CallOneNeedCoin, true, true);
                    UserItemData piecedata = Singleton<UserDataManager>.Instance.AddItem(data);
                    Singleton<UserDataManager>.Instance.AddItem(GameUtility.SmEnergyItem, 1);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    CallStoreItemData storeitem = new CallStoreItemData(data, piecedata);
                    if (data.Data.ItemType == ItemType.Character && piecedata == null)
                    {
                        //如果得到的城是新城，则需要存储Character表
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                    }
                    else
                    {
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                    }
                    m_CallOnePanel.InitPanel(storeitem, m_CallOneNeedCoin);
                    m_MainPanel.SetActive(false);
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
                    Singleton<UserDataManager>.Instance.UploadAll(false, false, true);
                    Singleton<GameAnalysisManager>.Instance.SendCallStoreCallOneEvent(data, m_CallOneNeedCoin);
                }
            }
            else
            {
                // Reached when neither the tutorial nor a free call applies and either coins are
                // short or the single price is 0 or less.
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.Default, 0);
            }
        }

        public void OnCallTenButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The ten-draw needs a positive price and enough coins; otherwise the coin-shortage
            // panel opens.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_CallTenNeedCoin && m_CallTenNeedCoin > 0)
            {
                OnReturnButton();
                int getequipmax = 0;
                List<CallStoreItemData> callitem = new List<CallStoreItemData>();
                bool needcharwrite = false;
                bool needpackagewrite = false;
                // The slot at this random index gets the guaranteed draw: the first ten-draw table
                // the first time, then the special lottery. Every other slot uses the normal
                // table.
                int firfiveindex = MathUtility.GetIntRandom(10, 0);
                // Coins are taken once, before drawing, even if some slots return nothing.
                Singleton<UserDataManager>.Instance.AddCoin(-m_CallTenNeedCoin, true, true);
                for (int i = 0; i < 10; i++)
                {
                    UserItemData data = null;
                    if (i == firfiveindex)
                    {
                        if (!Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallTen)
                        {
                            data = FirCallTenDataManager.Instance.RandomOne();
                            Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallTen = true;
                            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                        }
                        else
                        {
                            data = GetRandomItemFromSpeLottery();
                        }
                    }
                    else
                    {
                        data = GetRandomItemFromLottery();
                    }
                    // Slots whose table returns null are dropped, so the result list can hold
                    // fewer than ten entries.
                    if (data != null)
                    {
                        // Weapons and equipment are counted, and the total is stored as
                        // CallTenGetEquipMax.
                        if (data.Data.ItemType == ItemType.Weapon || data.Data.ItemType == ItemType.Equipment)
                        {
                            getequipmax++;
                        }
                        UserItemData piecedata = Singleton<UserDataManager>.Instance.AddItem(data);
                        callitem.Add(new CallStoreItemData(data, piecedata));
                        if (data.Data.ItemType == ItemType.Character && piecedata == null)
                        {
                            //如果得到的城是新城，则需要存储Character表
                            needcharwrite = true;
                        }
                        else
                        {
                            needpackagewrite = true;
                        }
                    }
                }
                Singleton<UserDataManager>.Instance.UserInfoData.CallTenGetEquipMax = getequipmax;
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharReward);
                // Ten energy items come with each ten-draw.
                Singleton<UserDataManager>.Instance.AddItem(GameUtility.SmEnergyItem, 10);
                // Each data group is saved at most once per ten-draw, after all items have been
                // added.
                if (needcharwrite)
                {
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                }
                if (needpackagewrite)
                {
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                }

                m_CallTenPanel.InitPanel(callitem, m_CallTenNeedCoin);
                m_MainPanel.SetActive(false);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
                Singleton<UserDataManager>.Instance.UploadAll(false, false, true);
                Singleton<GameAnalysisManager>.Instance.SendCallStoreCallTenEvent(callitem, m_CallTenNeedCoin);
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.Default, 0);
            }
        }

        /// <summary>
        /// While a discount event is active, both draw helpers use the event tables; otherwise they
        /// use the standard ones.
        /// </summary>
        private UserItemData GetRandomItemFromLottery()
        {
            if (m_IsInDisCount)
            {
                return ActLotteryDataManager.Instance.RandomOne();
            }
            else
            {
                return LotteryDrawDataManager.Instance.RandomOne();
            }
        }

        private UserItemData GetRandomItemFromSpeLottery()
        {
            if (m_IsInDisCount)
            {
                return ActSpeLotteryDataManager.Instance.RandomOne();
            }
            else
            {
                return SpeLotteryDataManager.Instance.RandomOne();
            }
        }

        public void OnCallPreViewButtonClick()
        {
            // The store type passed here picks which draw list CallPreViewPanel reads.
            Singleton<GameUIManager>.Instance.OpenCallPreViewPanel(CallStoreType.CallStore);
        }
    }
}
