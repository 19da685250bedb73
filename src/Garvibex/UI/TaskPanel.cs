/*
 * Runs the task screen with two tabs, daily tasks and character rewards, each backed by its own
 * grid. A toggle index picks the tab, and RefreshPanel hides both grids, shows the selected one
 * and rebuilds its rows from user data. Each row's wrapper carries a callback into this panel.
 * Claiming a reward updates user data and rebuilds the tab, while clicking an unfinished daily
 * task closes the panel and opens the screen where that task can be advanced.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using PelviRio.UI;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    public class TaskPanel : UIPanelBase, IToggleManager
    {
        [Tooltip("每日任务的Gird")]
        public UGUI_Gird m_DailyGird;
        [Tooltip("角色任务奖励的Gird")]
        public UGUI_Gird m_CharRewardGird;
        public ToggleManager m_Toggle;
        /// <summary>
        /// Selected tab; RefreshPanel reads it, and ToggleClick casts the toggle index straight
        /// into it.
        /// </summary>
        private TaskType m_SelectType = TaskType.Daily;
        /// <summary>
        /// Type of the first daily task, in data order, that is below its target; set during
        /// RefreshDailyGird and used to route clicks on the task that counts finished tasks.
        /// </summary>
        private DailyTaskType m_FirstUnCompleteTaskType;

        /// <summary>
        /// Resets to the daily tab before rebuilding, so opening the panel this way always starts
        /// on daily tasks; the toggle is set up after the rows are built.
        /// </summary>
        public override void InitPanelWithOutArg()
        {
            this.m_SelectType = TaskType.Daily;
            this.m_FirstUnCompleteTaskType = DailyTaskType.None;
            this.RefreshPanel();
            this.m_Toggle.Init(this, 1);
            this.ShowPanelDirect(UIPanelType.TaskPanel, false);
        }

        public void RefreshPanel()
        {
            // Both grids are hidden first so only the selected tab's grid shows; a TaskType other
            // than these two leaves both hidden.
            this.m_DailyGird.gameObject.SetActive(false);
            this.m_CharRewardGird.gameObject.SetActive(false);
            if (this.m_SelectType == TaskType.Daily)
            {
                this.m_DailyGird.gameObject.SetActive(true);
                this.RefreshDailyGird();
            }
            else if (this.m_SelectType == TaskType.CharReward)
            {
                this.m_CharRewardGird.gameObject.SetActive(true);
                this.RefreshCharRewardGird();
            }
        }

        private void RefreshDailyGird()
        {
            // Cleared on each rebuild so a task finished since the last refresh no longer counts
            // as the first unfinished one.
            this.m_FirstUnCompleteTaskType = DailyTaskType.None;
            List<DailyTaskData> allData = DailyTaskDataManager.Instance.GetAllData();
            this.m_DailyGird.ClearData(true);
            int count = 0;
            // CheckTime runs before any count is read, so every count below is taken after that
            // call.
            Singleton<UserDataManager>.Instance.UserInfoData.CheckTime();
            for (int i = 0; i < allData.Count; i++)
            {
                int dailyTaskCount = Singleton<UserDataManager>.Instance.UserInfoData.GetDailyTaskCount(allData[i].TaskType);
                bool flag = Singleton<UserDataManager>.Instance.UserInfoData.IsDailyTaskRewardComplete(allData[i].Id);
                // Only the first task below target is kept; e.g. with counts 3/3, 1/2 and 0/4 it
                // is the second task's type.
                if ((this.m_FirstUnCompleteTaskType == DailyTaskType.None) && (dailyTaskCount < allData[i].NeedCount))
                {
                    this.m_FirstUnCompleteTaskType = allData[i].TaskType;
                }
                // count tallies the tasks up to this point in the list that met their target or
                // were claimed.
                if ((dailyTaskCount >= allData[i].NeedCount) || flag)
                {
                    count++;
                }
                // The CompleteDailyTask row shows that tally as its progress instead of its own
                // stored count, so its place in the data list decides which tasks it counts.
                if (allData[i].TaskType == DailyTaskType.CompleteDailyTask)
                {
                    dailyTaskCount = count;
                }
                this.m_DailyGird.AddData(new DailyTaskItemData(allData[i], dailyTaskCount, flag, new PelviRio.Callback<DailyTaskItemData>(this.OnDailyTaskClick)));
            }
            this.m_DailyGird.SortData();
            this.m_DailyGird.Validate();
        }

        public void RefreshCharRewardGird()
        {
            List<UserCharRewardData> allRewardData = CharRewardDataManager.Instance.GetAllRewardData();
            // List.Sort uses UserCharRewardData.CompareTo, ordering rows by state, then quest
            // group, then id.
            allRewardData.Sort();
            this.m_CharRewardGird.ClearData(true);
            for (int i = 0; i < allRewardData.Count; i++)
            {
                this.m_CharRewardGird.AddData(new CharRewardItemData(allRewardData[i], new PelviRio.Callback<UserCharRewardData>(this.OnRewardItemClick)));
            }
            this.m_CharRewardGird.Validate();
        }

        private void OnDailyTaskClick(DailyTaskItemData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Only a claimable task pays out: the claim is recorded, the reward shown and added,
            // and the tab rebuilt before the analytics events are sent. Completed rows do nothing
            // on click.
            if (data.RewardType == UIRewardType.CanReward)
            {
                Singleton<UserDataManager>.Instance.UserInfoData.GetDailyTaskReward(data.Data.Id);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.Data.Reward, false);
                Singleton<UserDataManager>.Instance.AddItem(data.Data.Reward);
                this.RefreshPanel();
                Singleton<GameAnalysisManager>.Instance.SendGetActiveReward(ActiveType.DailyTask, data.Data.Reward);
                Singleton<GameAnalysisManager>.Instance.SendGetActiveRewardEvent(ActiveType.DailyTask, data.Data.Id);
            }
            else if (data.RewardType == UIRewardType.InProgress)
            {
                DailyTaskType taskType = data.Data.TaskType;
                // The counting task has no screen of its own, so its click goes to the first
                // unfinished task found in the last rebuild; when that type is None no case
                // matches and nothing happens.
                if (data.Data.TaskType == DailyTaskType.CompleteDailyTask)
                {
                    taskType = this.m_FirstUnCompleteTaskType;
                }
                switch (taskType)
                {
                    case DailyTaskType.NormalLevel:
                    case DailyTaskType.HighLevel:
                        this.ClosePanel();
                        break;

                    // The store, divination and level-up screens can refuse to open, so in those
                    // cases the panel closes only when the open call returns true.
                    case DailyTaskType.BuyCashItem:
                        if (Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Cash))
                        {
                            this.ClosePanel();
                        }
                        break;

                    case DailyTaskType.CallDivCard:
                        if (Singleton<GameUIManager>.Instance.OpenDivinationPanel(null))
                        {
                            this.ClosePanel();
                        }
                        break;

                    case DailyTaskType.GetMingFruit:
                        this.ClosePanel();
                        Singleton<GameUIManager>.Instance.OpenPanel<WorldTreePanel>(UIPanelType.WorldTreePanel);
                        break;

                    case DailyTaskType.RequestEnergy:
                        this.ClosePanel();
                        Singleton<GameUIManager>.Instance.OpenFriendRequestPanel(NoticeType.RequestEnergyNotice);
                        break;

                    case DailyTaskType.Sign:
                        this.ClosePanel();
                        break;

                    case DailyTaskType.HeroLearn:
                        if (Singleton<GameUIManager>.Instance.OpenLvUpSystemPanel(null))
                        {
                            this.ClosePanel();
                        }
                        break;

                    // The wanted screen opens only once the player's level index reaches the
                    // unlock level; otherwise a message formatted with that level is shown and the
                    // panel stays open.
                    case DailyTaskType.PlayWantedLevel:
                    {
                        UnLockFuncData data2 = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.Wanted);
                        if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= data2.NeedLevelIndex)
                        {
                            Singleton<GameUIManager>.Instance.OpenWantedPanel();
                            this.ClosePanel();
                        }
                        else
                        {
                            string message = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), data2.NeedLevelIndex);
                            Singleton<GameUIManager>.Instance.ShowMessage(message);
                        }
                        break;
                    }
                }
            }
        }

        private void OnRewardItemClick(UserCharRewardData data)
        {
            // Claims a character reward: the item is added, the claim recorded and currency data
            // written to file, then the tab is rebuilt, the reward panel shown and the new-mask
            // marker refreshed. Rows in other states are ignored.
            if (data.Type == UIRewardType.CanReward)
            {
                UserItemData userItemData = data.Data.Reward;
                Singleton<UserDataManager>.Instance.AddItem(userItemData);
                Singleton<UserDataManager>.Instance.UserCurrencyData.GetCharReward(data.Data.Id);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                this.RefreshPanel();
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(userItemData, false);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharReward);
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            this.ClosePanelDirect(true);
        }

        /// <summary>
        /// Clicking the tab that is already selected does nothing, so no rebuild happens.
        /// </summary>
        public void ToggleClick(int index)
        {
            TaskType type = (TaskType)index;
            if (this.m_SelectType != type)
            {
                this.m_SelectType = type;
                this.RefreshPanel();
            }
        }
    }
}
