/*
 * Shows the daily task list as one of ActivePanel's subpanels. RefreshGird reads each task's
 * progress from the user data, builds grid entries and sorts them. Clicking an entry either claims
 * a ready reward and rebuilds the list, or, for a task still in progress, opens the screen where
 * the task can be advanced. In that case it usually closes the activity panel through the manager
 * passed to InitPanel. The rebuild records the first unfinished task, so the complete-daily-tasks
 * task has a concrete destination.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class DailyTaskPanel : BaseActiveUI
    {
        public UGUI_Gird m_Gird;

        private ActivePanel m_Manager;
        /// <summary>
        /// Type of the first task, in list order, whose done count is below its target. It is None
        /// when every task meets its target.
        /// </summary>
        private DailyTaskType m_FirstUnCompleteTaskType;

        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            m_Manager = manager;
            RefreshGird();
        }

        private void RefreshGird()
        {
            m_FirstUnCompleteTaskType = DailyTaskType.None;
            List<DailyTaskData> taskList = DailyTaskDataManager.Instance.GetAllData();
            m_Gird.ClearData(true);

            int comCount = 0;

            Singleton<UserDataManager>.Instance.UserInfoData.CheckTime();

            for (int i = 0; i < taskList.Count; i++)
            {
                int doneCount = Singleton<UserDataManager>.Instance.UserInfoData.GetDailyTaskCount(taskList[i].TaskType);
                bool isRecive = Singleton<UserDataManager>.Instance.UserInfoData.IsDailyTaskRewardComplete(taskList[i].Id);

                // Only the first unmet task in list order is recorded.
                if (m_FirstUnCompleteTaskType == DailyTaskType.None && doneCount < taskList[i].NeedCount)
                {
                    m_FirstUnCompleteTaskType = taskList[i].TaskType;
                }

                // comCount is a running total of tasks met or claimed so far, in list order, and
                // it includes the current task. So the CompleteDailyTask entry counts only the
                // tasks before it, plus itself if it qualifies. Example: task A met, B unmet, C
                // claimed, then the meta task below target and unclaimed gives a count of 2.
                if (doneCount >= taskList[i].NeedCount || isRecive)
                {
                    comCount++;
                }
                // The meta task's shown progress is replaced by comCount instead of its own stored
                // count.
                if (taskList[i].TaskType == DailyTaskType.CompleteDailyTask)
                {
                    doneCount = comCount;
                }

                m_Gird.AddData(new DailyTaskItemData(taskList[i], doneCount, isRecive, OnDailyTaskClick));
            }

            m_Gird.SortData();
            m_Gird.Validate();
        }

        /// <summary>
        /// Only the CanReward and InProgress states are handled; any other state plays the click
        /// sound and nothing else.
        /// </summary>
        private void OnDailyTaskClick(DailyTaskItemData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // A claim runs in this order: mark the reward taken, show the reward popup, add the
            // items, rebuild the list so the entry shows its new state, then send analytics.
            if (data.RewardType == UIRewardType.CanReward)
            {
                Singleton<UserDataManager>.Instance.UserInfoData.GetDailyTaskReward(data.Data.Id);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.Data.Reward, false);
                Singleton<UserDataManager>.Instance.AddItem(data.Data.Reward);
                RefreshGird();
                Singleton<GameAnalysisManager>.Instance.SendGetActiveReward(ActiveType.DailyTask, data.Data.Reward);
                Singleton<GameAnalysisManager>.Instance.SendGetActiveRewardEvent(ActiveType.DailyTask,data.Data.Id);
            }
            else if (data.RewardType == UIRewardType.InProgress)
            {
                DailyTaskType type = data.Data.TaskType;
                // The meta task points to the first unfinished task. If that is CompleteDailyTask
                // itself or None, no case below opens a screen.
                if (data.Data.TaskType == DailyTaskType.CompleteDailyTask)
                {
                    type = m_FirstUnCompleteTaskType;
                }
                switch (type)
                {
                    case DailyTaskType.NormalLevel:
                    case DailyTaskType.HighLevel:
                        {
                            CloseActivePanel();
                        }
                        break;
                    case DailyTaskType.CompleteDailyTask:
                        break;
                    // The activity panel closes only when the store reports that it opened;
                    // HeroLearn follows the same rule.
                    case DailyTaskType.BuyCashItem:
                        {
                            if (Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Cash))
                            {
                                CloseActivePanel();
                            }
                        }
                        break;
                    case DailyTaskType.CallDivCard:
                        {
                            CloseActivePanel();
                            if (Singleton<GameUIManager>.Instance.OpenDivinationPanel(null))
                            {
                                CloseActivePanel();
                            }
                        }
                        break;
                    case DailyTaskType.GetMingFruit:
                        {
                            CloseActivePanel();
                            Singleton<GameUIManager>.Instance.OpenWorldTreePanel();
                        }
                        break;
                    case DailyTaskType.RequestEnergy:
                        {
                            CloseActivePanel();
                            Singleton<GameUIManager>.Instance.OpenFriendRequestPanel(NoticeType.RequestEnergyNotice);
                        }
                        break;
                    // Sign stays inside the activity panel and switches to the sign-in view
                    // instead of closing.
                    case DailyTaskType.Sign:
                        {
                            if (m_Manager != null)
                            {
                                m_Manager.SelectSign();
                            }
                        }                        
                        break;
                    case DailyTaskType.HeroLearn:
                        {
                            if (Singleton<GameUIManager>.Instance.OpenLvUpSystemPanel(null))
                            {
                                CloseActivePanel();
                            }
                        }
                        break;
                    case DailyTaskType.PlayWantedLevel:
                        {
                            // Compares the current level index with the unlock level of the Wanted
                            // feature. While the feature is locked, shows a tip formatted with the
                            // required level.
                            UnLockFuncData funcData = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.Wanted);
                            if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= funcData.NeedLevelIndex)
                            {
                                Singleton<GameUIManager>.Instance.OpenWantedPanel();
                                CloseActivePanel();
                            }
                            else
                            {
                                string totips = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), funcData.NeedLevelIndex);
                                Singleton<GameUIManager>.Instance.ShowMessage(totips);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Closes through the manager's exit, so the manager's badge cache is cleared as well.
        /// Nothing closes when there is no manager.
        /// </summary>
        void CloseActivePanel()
        {
            if (m_Manager != null)
            {
                m_Manager.OnExitButtonClick();
            }
        }
    }
}
