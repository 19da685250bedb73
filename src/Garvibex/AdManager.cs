/*
 * Wraps the AppLovin rewarded interstitial ad. Init starts the SDK, names the object that gets its
 * callbacks and loads a first ad. ShowAd plays an ad only when one is ready, and it records the ad
 * type and clears the reward flag. Callback strings set that flag when a reward is approved. When
 * the ad is hidden, the class fires an ad callback event that carries the flag, reports the view
 * and loads the next ad.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class AdManager : Singleton<AdManager>
    {
        /// <summary>
        /// Set true only by a reward-approved event between showing and hiding an ad; sent on as
        /// ShowOk and then cleared.
        /// </summary>
        private bool m_HadReward;
        private string m_PlayAdType = string.Empty;

        public AdManager()
        {
        }

        public void Init() {
            AppLovin.InitializeSdk();
            // Callback strings are delivered to onAppLovinEventReceived on the object with this
            // name.
            AppLovin.SetUnityAdListener("AdManager");
            PreLoadAd();
        }
        public void PreLoadAd()
        {
            AppLovin.LoadRewardedInterstitial();
        }

        public void ShowAd(string adtype)
        {
            // If no ad is ready, nothing plays and no ad callback event is fired, so callers get
            // no answer.
            if (IsReady())
            {
                m_HadReward = false;
                m_PlayAdType = adtype;
                AppLovin.ShowRewardedInterstitial();
            }
        }

        public bool IsReady()
        {
            return AppLovin.IsIncentInterstitialReady();
        }
        public void onAppLovinEventReceived(string ev)
        {
            Debug.Log("adcallback:" + ev);
            if (ev.Contains("REWARDAPPROVEDINFO"))
            {
                char[] splitChar = { '|' };
                string[] tmpStr = ev.Split(splitChar);
                // Expects parts split on '|', with revenue at index 1 and currency at index 2. The
                // invariant culture makes "0.5" parse the same in every locale. Fewer than three
                // parts throws.
                double Revenue = double.Parse(tmpStr[1], System.Globalization.CultureInfo.InvariantCulture);
                string CurrencyType = tmpStr[2];
                //播放得奖赏
                m_HadReward = true;
            }
            else if (ev.Contains("LOADEDREWARDED"))
            {

            }
            else if (ev.Contains("LOADREWARDEDFAILED"))
            {
                // A failed load is retried at once.
                AppLovin.LoadRewardedInterstitial();
            }
            else if (ev.Contains("HIDDENREWARDED"))
            {
                //关闭当前广告 预加载下一个
                AppLovin.LoadRewardedInterstitial();
                AdCallBackArg adcallback = new AdCallBackArg();
                adcallback.ShowOk = m_HadReward;
                EventSystem.Instance.FireAdCallBackEvent(this, adcallback);
                // Cleared after the event is fired, so the next ad starts without a reward.
                m_HadReward = false;
                // A 1 marks a view that ended normally; an early close sends 0 for the same ad
                // type.
                GameAnalysisManager.Instance.SendAd(m_PlayAdType, 1);
            }
            else if (ev.Contains("USERCLOSEDEARLY"))
            {
                m_HadReward = false;
                GameAnalysisManager.Instance.SendAd(m_PlayAdType, 0);
            }
        }
    }
}
