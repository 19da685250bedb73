/*
 * The daily sign-in page, with three rewards a day tied to time slots (before 12:00, 12:00 to
 * 18:00, from 18:00) plus a monthly cumulative reward. RefershSign marks each slot reward as
 * claimed, claimable or missed from the current hour and toggles the claim buttons.
 * RefershTotalSign shows the month's sign count and the tier returned by GetMinDataUnGet.
 * OnRewardButtonClick grants the current slot's reward if it is unclaimed. It then checks whether
 * the new monthly count reaches that tier and grants the tier too. Finally it saves currency data
 * and redraws both sections.
 */
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Garvibex.UI
{
    public class SignPanel : BaseActiveUI
    {
        public Text m_TotalSignCount;
        public Text m_TotalSignText;

        public SignRewardPanel m_FirReward;
        public SignRewardPanel m_SecReward;
        public SignRewardPanel m_ThiReward;

        public GameObject m_CanGetButton;
        public GameObject m_HadGetButton;

        public Text m_AllTotalGetText;

        /// <summary>
        /// A fixed set of slots for cumulative reward items; slots beyond the tier's reward count
        /// are hidden.
        /// </summary>
        public List<PackageItem> m_TotalReward = new List<PackageItem>();

        /// <summary>
        /// Ignores both arguments; the page reads all its state from the sign data managers and the
        /// user's currency data.
        /// </summary>
        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            RefershSign();
            RefershTotalSign();
        }

        private void RefershSign()
        {
            // The hour picks the slot, and claims are keyed by day of month (now.Day), not by the
            // full date.
            DateTime now = Singleton<TimeManager>.Instance.GetTimeNow();
            SignData signData = SignDataManager.Instance.GetTodaySignData();
            // With no sign data for today, the tips and both buttons keep whatever state they had
            // before.
            if (signData != null)
            {
                m_FirReward.Init(signData.FirstReward);
                m_SecReward.Init(signData.SecondReward);
                m_ThiReward.Init(signData.ThirdReward);

                // Set only when the current slot's reward is unclaimed; it decides which of the
                // two buttons shows.
                bool showGetButton = false;
                // Earlier slots show HadGet or Pass, the current slot shows HadGet or CanGet, and
                // later slots keep the None tip set by Init. For example, at 14:00 with nothing
                // claimed, the first slot shows Pass, the second CanGet, the third None, and the
                // claim button is shown.
                if (now.Hour < 12)
                {
                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.First))
                    {
                        m_FirReward.ShowTip(SignState.HadGet);
                    }
                    else
                    {
                        m_FirReward.ShowTip(SignState.CanGet);
                        showGetButton = true;
                    }
                }
                else if (now.Hour >= 12 && now.Hour < 18)
                {
                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.First))
                    {
                        m_FirReward.ShowTip(SignState.HadGet);
                    }
                    else
                    {
                        m_FirReward.ShowTip(SignState.Pass);
                    }

                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.Second))
                    {
                        m_SecReward.ShowTip(SignState.HadGet);
                    }
                    else
                    {
                        m_SecReward.ShowTip(SignState.CanGet);
                        showGetButton = true;
                    }
                }
                else if (now.Hour >= 18)
                {
                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.First))
                    {
                        m_FirReward.ShowTip(SignState.HadGet);
                    }
                    else
                    {
                        m_FirReward.ShowTip(SignState.Pass);
                    }

                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.Second))
                    {
                        m_SecReward.ShowTip(SignState.HadGet);
                    }
                    else
                    {
                        m_SecReward.ShowTip(SignState.Pass);
                    }

                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.Third))
                    {
                        m_ThiReward.ShowTip(SignState.HadGet);
                    }
                    else
                    {
                        m_ThiReward.ShowTip(SignState.CanGet);
                        showGetButton = true;
                    }
                }

                // Exactly one of the two buttons is active.
                m_CanGetButton.SetActive(showGetButton);
                m_HadGetButton.SetActive(!showGetButton);
            }
        }

        private void RefershTotalSign()
        {
            int monthCount = Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignCountInMonth();
            // A null result selects the all-collected view below.
            TotalSignData data = TotalSignDataManager.Instance.GetMinDataUnGet();

            m_TotalSignCount.text = monthCount.ToString();

            if (data != null)
            {
                // The format string gets the tier's required sign count as its argument.
                m_TotalSignText.text = string.Format(GameUtility.GetString(StringType.Active_SignTotalTip), data.NeedCount);

                // Reward entries beyond the slot count are not shown.
                for (int i = 0; i < m_TotalReward.Count; ++i)
                {
                    if (i < data.Reward.Count)
                    {
                        m_TotalReward[i].gameObject.SetActive(true);
                        m_TotalReward[i].InitItem(new PackageItemData(data.Reward[i], Singleton<GameUIManager>.Instance.OpenItemInfo));
                    }
                    else
                    {
                        m_TotalReward[i].gameObject.SetActive(false);
                    }
                }

                m_AllTotalGetText.enabled = false;
            }
            else
            {
                for (int i = 0; i < m_TotalReward.Count; ++i)
                {
                    m_TotalReward[i].gameObject.SetActive(false);
                }
                // The all-collected text shows only when no tier is returned, and then every
                // reward slot is hidden.
                m_AllTotalGetText.enabled = true;
            }
        }

        public void OnRewardButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            DateTime now = Singleton<TimeManager>.Instance.GetTimeNow();
            SignData signData = SignDataManager.Instance.GetTodaySignData();
            if (signData != null)
            {
                // rewardId records the claimed slot (1, 2 or 3) for the analytics event. It stays
                // 0 only when nothing is granted, and then this whole follow-up block is skipped.
                bool isGetReward = false;
                int rewardId = 0;
                if (now.Hour < 12)
                {
                    if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.First))
                    {
                        // The popup opens before the item is added and the claim is recorded. A
                        // slot that is already claimed leaves isGetReward false, so the click only
                        // plays the sound.
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(signData.FirstReward, false);
                        Singleton<UserDataManager>.Instance.AddItem(signData.FirstReward);
                        Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(now.Day, SignType.First);
                        isGetReward = true;
                        rewardId = 1;
                    }
                }
                else if (now.Hour >= 12 && now.Hour < 18)
                {
                    if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.Second))
                    {
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(signData.SecondReward, false);
                        Singleton<UserDataManager>.Instance.AddItem(signData.SecondReward);
                        Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(now.Day, SignType.Second);
                        isGetReward = true;
                        rewardId = 2;
                    }
                }
                else if (now.Hour < 24)
                {
                    if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(now.Day, SignType.Third))
                    {
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(signData.ThirdReward, false);
                        Singleton<UserDataManager>.Instance.AddItem(signData.ThirdReward);
                        Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(now.Day, SignType.Third);
                        isGetReward = true;
                        rewardId = 3;
                    }
                }

                if (isGetReward)
                {
                    //判断累计
                    int count = Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignCountInMonth();
                    // The count is read after today's claim is recorded, so today's sign counts
                    // toward the tier. For example, a tier needing 7 with 6 earlier signs this
                    // month reaches 7 and is granted in the same click.
                    TotalSignData totalSignData = TotalSignDataManager.Instance.GetMinDataUnGet();
                    // The Total claim is keyed by tier Id rather than by day.
                    if (totalSignData != null && count >= totalSignData.NeedCount && !Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(totalSignData.Id, SignType.Total))
                    {
                        for (int i = 0; i < totalSignData.Reward.Count; ++i)
                        {
                            Singleton<UserDataManager>.Instance.AddItem(totalSignData.Reward[i]);
                        }
                        // Cumulative items are added one by one, then shown together in a single
                        // popup.
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(totalSignData.Reward, false);
                        Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(totalSignData.Id, SignType.Total);
                        Singleton<GameAnalysisManager>.Instance.SendGetActiveReward(ActiveType.Sign, totalSignData.Reward);
                    }

                    // One save covers both the slot claim and any cumulative claim.
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);

                    // The redraw follows the save, so the tips, the buttons and the next tier
                    // reflect the new claims.
                    RefershSign();
                    RefershTotalSign();

                    Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.Sign);

                    // The daily task count and analytics event are sent only when a slot reward
                    // was actually granted.
                    Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.Sign, true);
                    Singleton<GameAnalysisManager>.Instance.SendGetActiveRewardEvent(ActiveType.Sign, rewardId);
                }
            }
        }
    }
}
