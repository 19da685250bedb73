/*
 * Runs the seven-day reward panel. Cell i is bound to day id i + 1, and RefreshPanel decides which
 * day is claimable from the user's claimed days and the flag for today's claim. A claim marks the
 * day, saves the currency data and grants the reward. It then opens the reward display with this
 * panel set to close after it, and redraws the cells.
 */
using UnityEngine;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class SevenDayRewardPanel : UIPanelBase
    {
        public List<SevenDayRewardItem> m_RewardItem = new List<SevenDayRewardItem>();

        //初始化面板所有数据
        public override void InitPanelWithOutArg()
        {
            RefreshPanel();
            ShowPanel(UIPanelType.SevenDayRewardPanel, true, true);
        }

        //根据数据显示面板
        private void RefreshPanel()
        {
            bool hasetreward = false;
            //每天只允许领取一次。所以该变量来记录是否已经领取过一次，好跳过已经领取过的数据
            bool todaycharterget = Singleton<UserDataManager>.Instance.UserInfoData.HadGetSevenDayRewardToady;
            for (int i = 0; i < m_RewardItem.Count; i++)
            {
                SevenDayRewardData data = SevenDayRewardDataManager.Instance.GetData(i + 1);
                // A day without data leaves its cell unchanged.
                if (data != null)
                {
                    SignState state = SignState.None;
                    bool hadget = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.SevenDay);
                    if (hadget)
                    {
                        hasetreward = true;
                        state = SignState.HadGet;
                    }
                    else
                    {
                        // Trace with days 1 and 2 claimed and nothing claimed today: 1 and 2 are
                        // HadGet, 3 becomes CanGet, and resetting the flag leaves day 4 onward at
                        // None. With nothing claimed, day 1 is CanGet through the id check. If
                        // today's claim is done, no cell is CanGet.
                        if (hasetreward || data.Id == 1)
                        {
                            //判断是否领取了当天的奖励
                            if (!todaycharterget)
                            {
                                state = SignState.CanGet;
                                //因为当天奖励只能领取一次，所以后续的数据都不再可领取
                                hasetreward = false;
                            }
                        }
                    }

                    m_RewardItem[i].RefreshItem(this, data, state);
                }
            }
        }

        //领取完毕后领取下一个做准备
        public void OnRewardClick(SevenDayRewardData data)
        {
            int clickId = data.Id;
            bool hadget = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(clickId, SignType.SevenDay);
            bool todaycharterget = Singleton<UserDataManager>.Instance.UserInfoData.HadGetSevenDayRewardToady;
            //领取条件
            //1：当前天数没有被领取过
            //2：所有小于当前天数的都被领取过或者是尝试领取的是1天
            //3：当天奖励如果是领取过的，不能再领取
            if (!hadget && !todaycharterget)
            {
                //如果是尝试点击的是第1天，不管其他天数是否被领取，第一天都可以领取
                if (clickId == 1)
                {
                    GetReward(data);
                }
                //否则的话，需要看前一天是否领取了
                else
                {
                    bool hadgetnewday = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(clickId - 1, SignType.SevenDay);
                    if (hadgetnewday)
                        GetReward(data);
                }
            }
        }

        private void GetReward(SevenDayRewardData data)
        {
            Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(data.Id, SignType.SevenDay);
            // The claim is written to the currency file before the reward items are added.
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);

            Singleton<UserDataManager>.Instance.AddItem(data.Reward);
            Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.Reward, false);

            // When the first reward is flagged IsNewNotice, the close callback goes on the
            // new-character panel instead of the reward panel, so this panel closes when that one
            // does.
            if (data.Reward[0].Data.IsNewNotice)
            {
                Singleton<GameUIManager>.Instance.SetPanelCloseCallBack<NewCharPanel>(UIPanelType.NewCharPanel, ClosePanel);
            }
            else
            {
                Singleton<GameUIManager>.Instance.SetPanelCloseCallBack<GetRewardPanel>(UIPanelType.GetRewardPanel, ClosePanel);
            }

            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.SevenDayReward);

            // The two analytics calls report the reward items and the claimed day id.
            Singleton<GameAnalysisManager>.Instance.SendGetActiveReward(ActiveType.SevenDayReward, data.Reward);
            Singleton<GameAnalysisManager>.Instance.SendGetActiveRewardEvent(ActiveType.SevenDayReward, data.Id);
            //领取完奖励后，对面板数据进行刷新
            RefreshPanel();
        }

    }
}
