/*
 * Lists star quests in a scrolling grid and handles taps on them. InitPanel takes the current
 * quests per level scene from StarQuestDataManager and rebuilds the grid, either jumping to the
 * first quest that is in progress or claimable, or keeping the earlier scroll position. Tapping a
 * claimable quest grants and saves its reward and rebuilds the grid in place. Tapping an
 * in-progress or completed quest closes the panel and fires an event to move to a level in that
 * quest's scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PelviRio;
using PelviRio.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex.UI
{
    public class StarQuestPanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;

        public StarQuestPanel()
        {
        }

        public override void InitPanelWithOutArg()
        {
            InitPanel(true);
            ShowPanelDirect(UIPanelType.StarQuestPanel);
        }

        public void InitPanel(bool refreshgird)
        {
            Dictionary<LevelScene, UserStarQuestData> data = StarQuestDataManager.Instance.GetNowQuestData();
            // The dictionary values are copied into a list, so the grid order is the dictionary's
            // enumeration order.
            RefreshGird(new List<UserStarQuestData>(data.Values), refreshgird);
        }

        private void RefreshGird(List<UserStarQuestData> data, bool refreshgird)
        {
            // Stays -1 when no quest is in progress or claimable; in that case no start index is
            // set.
            int preblockindex = -1;
            // Read before ClearData so the position can be restored when the grid is rebuilt
            // without a jump.
            Vector2 prepos = m_Gird.Scroll.content.anchoredPosition;
            m_Gird.ClearData(true);
            for (int i = 0; i < data.Count; i++)
            {
                // Quests of type None are left out of the grid.
                if (data[i].Type != UIRewardType.None)
                {
                    if (data[i].Type == UIRewardType.InProgress || data[i].Type == UIRewardType.CanReward)
                    {
                        if (preblockindex == -1)
                        {
                            // The index recorded is the position in the data list, taken from the
                            // first matching quest.
                            preblockindex = i;
                        }
                    }
                    m_Gird.AddData(new StarQuestItemData(data[i], OnItemClick));
                }
            }
            m_Gird.Validate();
            // With refreshgird true the grid jumps to the first active quest; with false the old
            // scroll offset is put back, so claiming a reward does not move the list.
            if (refreshgird)
            {
                if (preblockindex != -1)
                {
                    m_Gird.SetStartIndex(preblockindex);
                }
            }
            else
            {
                m_Gird.Scroll.content.anchoredPosition = prepos;
            }
        }

        private void OnItemClick(UserStarQuestData data)
        {
            // Taps on quests of any other type are ignored without playing a sound.
            if (data.Type == UIRewardType.CanReward || data.Type == UIRewardType.InProgress || data.Type == UIRewardType.Complete)
            {
                AudioManager.Instance.PlayButtonClick();
                if (data.Type == UIRewardType.CanReward)
                {
                    UserDataManager.Instance.AddItem(data.Data.Reward);
                    // The reward is added to the inventory and the quest is marked claimed before
                    // saving, and only then is the grid rebuilt so the new state is shown.
                    UserDataManager.Instance.UserCurrencyData.GetStarReward(data.Data.Id);
                    UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                    this.InitPanel(false);
                    GameUIManager.Instance.OpenGetRewardPanel(data.Data.Reward,false);
                    GameUIManager.Instance.RefreshNewMask(NewMaskType.StarQuest);
                }
                else
                {
                    // A quest whose level scene is ahead of the player's current scene only shows
                    // a message and keeps the panel open.
                    if (UserDataManager.Instance.UserLevelData.CurrentLevelScene < data.Data.LevelScene)
                    {
                        GameUIManager.Instance.ShowMessage(StringType.LevelSceneNotReach);
                        return;
                    }
                    this.OnExitButtonClick();
                    RefreshCurrentLevelArg arg = new RefreshCurrentLevelArg();
                    // The target level is the first level in the quest's scene without three
                    // stars, as chosen by LevelDataManager.
                    arg.Levelid = LevelDataManager.Instance.GetFirstNot3StarLevelInLevelScene(data.Data.LevelScene);
                    EventSystem.Instance.FireRefreshCurrentLevelEvent(this, arg);
                }
            }
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
