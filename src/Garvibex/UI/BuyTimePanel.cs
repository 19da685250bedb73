/*
 * Shows a confirmation for buying extra play time in one of three modes (high level, wanted, week
 * battle) and charges coins for it. An InitPanel overload fills the price and count texts from
 * GameConfigDataManager and stores the mode, an optional high-level pool index and a success
 * callback. OnBuyTimeButtonClick later reads that stored mode to pick the cost and which user-data
 * counters to change. InitPanel must run before the buy button is used, because the click handler
 * depends entirely on the fields it sets.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class BuyTimePanel : UIPanelBase
    {
        public Text m_BuyText;
        public Text m_CanBuyTimeText;

        public Text m_BuyCost;

        /// <summary>
        /// Only read on the high-level purchase path. Only the five-argument InitPanel sets it, so
        /// the four-argument overload leaves any earlier value in place.
        /// </summary>
        private int m_HighLevelPool = 0;
        private UIPanelType m_OpenType = UIPanelType.None;
        /// <summary>
        /// Invoked once after a successful purchase, after the panel has been closed.
        /// </summary>
        private Callback m_BuySuccessCallback = null;

        /// <summary>
        /// Always shows high-level prices, whatever type is passed; type only decides later which
        /// branch the buy click takes.
        /// </summary>
        public void InitPanel(int hadbuytime, int canbuytime,int highlevelpool,UIPanelType type,Callback successcallback)
        {
            m_OpenType = type;
            m_BuySuccessCallback = successcallback;
            m_HighLevelPool = highlevelpool;

            m_BuyText.text = string.Format(GameUtility.GetString(StringType.BuyTime_Text), GameConfigDataManager.Instance.HighLevelBuyTimeCost, GameConfigDataManager.Instance.HighLevelCanPlayTime);
            m_BuyCost.text = GameConfigDataManager.Instance.HighLevelBuyTimeCost.ToString();

            // Remaining purchases: canbuytime 3 and hadbuytime 1 give 2, so the can-buy text is
            // formatted with (2, 3) and the panel opens. With hadbuytime 3 the result is 0, so the
            // no-more text is set but ShowPanel is not called here.
            int count = canbuytime - hadbuytime;
            if(count > 0)
            {
                m_CanBuyTimeText.text = string.Format(GameUtility.GetString(StringType.BuyTime_CanBuyTime), count, canbuytime);
            }
            else
            {
                m_CanBuyTimeText.text = string.Format(GameUtility.GetString(StringType.BuyTime_NoCanBuyTime), count, canbuytime);
            }

            if (count > 0)
                ShowPanel(UIPanelType.None,true,true);
        }

        public void InitPanel(int hadbuytime, int canbuytime, UIPanelType type, Callback successcallback)
        {
            m_OpenType = type;
            m_BuySuccessCallback = successcallback;

            // Only the wanted and week-battle modes set the price texts here; any other type
            // leaves m_BuyText and m_BuyCost as they were.
            if(m_OpenType == UIPanelType.WantedPanel)
            {
                m_BuyText.text = string.Format(GameUtility.GetString(StringType.BuyTime_Text), GameConfigDataManager.Instance.WantedBuyTimeCost, GameConfigDataManager.Instance.WantedCanPlayTime);
                m_BuyCost.text = GameConfigDataManager.Instance.WantedBuyTimeCost.ToString();
            }
            else if(m_OpenType == UIPanelType.WeekBattlePanel)
            {
                m_BuyText.text = string.Format(GameUtility.GetString(StringType.BuyTime_Text), GameConfigDataManager.Instance.WeekBattleBuyTimeCost, GameConfigDataManager.Instance.WeekBattleCanPlayTime);
                m_BuyCost.text = GameConfigDataManager.Instance.WeekBattleBuyTimeCost.ToString();
            }

            int count = canbuytime - hadbuytime;
            if (count > 0)
            {
                m_CanBuyTimeText.text = string.Format(GameUtility.GetString(StringType.BuyTime_CanBuyTime), count, canbuytime);
            }
            else
            {
                m_CanBuyTimeText.text = string.Format(GameUtility.GetString(StringType.BuyTime_NoCanBuyTime), count, canbuytime);
            }

            if (count > 0)
                ShowPanel(UIPanelType.None, true, true);
        }

        public void OnBuyTimeButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // Stays 0 when the stored mode matches none of the three, which sends the click to the
            // coin-not-enough branch below.
            int cost = 0;
            if (m_OpenType == UIPanelType.HighLevelPanel)
            {
                cost = GameConfigDataManager.Instance.HighLevelBuyTimeCost;
            }
            else if(m_OpenType == UIPanelType.WantedPanel)
            {
                cost = GameConfigDataManager.Instance.WantedBuyTimeCost;
            }
            else if (m_OpenType == UIPanelType.WeekBattlePanel)
            {
                cost = GameConfigDataManager.Instance.WeekBattleBuyTimeCost;
            }

            // The coin balance is cast to int before the comparison, and a zero cost never counts
            // as affordable.
            if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= cost && cost > 0)
            {
                Singleton<UserDataManager>.Instance.AddCoin(-cost, true, true);

                if (m_OpenType == UIPanelType.HighLevelPanel)
                {
                    // For the high-level pool the play-time record is cleared before the purchase
                    // is counted, both keyed by the pool index stored in InitPanel.
                    Singleton<UserDataManager>.Instance.UserInfoData.ClearHighLevelPlayTime(m_HighLevelPool);
                    Singleton<UserDataManager>.Instance.UserInfoData.BuyHighLevelTime(m_HighLevelPool);
                    Singleton<GameAnalysisManager>.Instance.SendBuyTimeEvent("HighLevel", cost);
                }
                else if(m_OpenType == UIPanelType.WantedPanel)
                {
                    // Resetting the start time to 0 and incrementing the purchase count are saved
                    // straight away with WriterToFile.
                    Singleton<UserDataManager>.Instance.UserInfoData.WantedStartTime = 0;
                    Singleton<UserDataManager>.Instance.UserInfoData.WantedBuyTime += 1;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);

                    Singleton<GameAnalysisManager>.Instance.SendBuyTimeEvent("Wanted", cost);
                }
                else if(m_OpenType == UIPanelType.WeekBattlePanel)
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleStartTime = 0;
                    Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleBuyTime += 1;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);

                    Singleton<GameAnalysisManager>.Instance.SendBuyTimeEvent("WeekBattle", cost);
                }
                // The panel closes before the callback fires, so the callback runs with this panel
                // already closed.
                ClosePanel();

                if(m_BuySuccessCallback != null)
                {
                    m_BuySuccessCallback.Invoke();
                }
            }
            else
            {
                OpenConxBoxType type = OpenConxBoxType.Default;
                if(m_OpenType == UIPanelType.HighLevelPanel)
                {
                    // Only the high-level mode opens the coin panel with the battle-time variant;
                    // the other modes use the default.
                    type = OpenConxBoxType.BuyBattleTime;
                }

                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(type, 0);
                ClosePanel();
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
