/*
 * Draws one daily task row from a DailyTaskItemData: description, reward icon and count, progress
 * slider, and one of three backgrounds for in progress, claimable or completed. InitItem stores
 * the wrapper and redraws only when it changes. Refresh takes the progress count and state from
 * the wrapper, which has already capped the count, and the description, target and reward from its
 * DailyTaskData. Clicks go back through the wrapper's callback to the panel.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using PelviRio.UI;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class DailyTaskItem : DragItem
    {
        [Tooltip("奖励物品图片")]
        public Image m_RewardImage;
        [Tooltip("奖励物品数量")]
        public Text m_RewardCount;
        [Tooltip("任务描述")]
        public Text m_TaskDes;
        [Tooltip("任务完成度")]
        public Slider m_ProgressSlider;
        [Tooltip("")]
        public Text m_SliderText;
        [Tooltip("转圈的图片")]
        public GameObject m_RotImage;
        [Tooltip("任务正在进行中的背景")]
        public GameObject m_InProgressObj;
        [Tooltip("任务已经完成的背景")]
        public GameObject m_CompleteObj;
        [Tooltip("任务可领取奖励的背景")]
        public GameObject m_CanRewardObj;
        [Tooltip("所有以图片形式存在的改变气泡底板的表现")]
        public List<RewardItemSprite> m_RewardItemSprites;
        [Tooltip("所有以图片形式存在的改变气泡底板的表现")]
        public List<RewardItemText> m_RewardItemText;
        private DailyTaskItemData m_Data;

        public DailyTaskItemData Data
        {
            get
            {
                return m_Data;
            }
        }

        public override void InitItem(IDragItemData data)
        {
            DailyTaskItemData itemData = (DailyTaskItemData)data;
            // Redraws when a different wrapper arrives or when its count or state differs from the
            // stored one; binding an unchanged row again skips the redraw.
            if ((this.m_Data != itemData) || (this.m_Data.HadCount != itemData.HadCount) || (this.m_Data.RewardType != itemData.RewardType))
            {
                this.m_Data = itemData;
                this.Refresh();
            }
        }

        public override void Refresh()
        {
            if (this.m_Data != null)
            {
                this.m_TaskDes.text = this.m_Data.Data.TaskDes;
                // DailyTaskItemData only ever holds InProgress, CanReward or Complete, so one of
                // these three branches runs and exactly one background is active; the spinning
                // image shows only when the reward can be claimed.
                if (this.m_Data.RewardType == UIRewardType.InProgress)
                {
                    this.m_InProgressObj.SetActive(true);
                    this.m_CanRewardObj.SetActive(false);
                    this.m_CompleteObj.SetActive(false);
                    this.m_RotImage.SetActive(false);
                }
                else if (this.m_Data.RewardType == UIRewardType.CanReward)
                {
                    this.m_InProgressObj.SetActive(false);
                    this.m_CanRewardObj.SetActive(true);
                    this.m_CompleteObj.SetActive(false);
                    this.m_RotImage.SetActive(true);
                }
                else if (this.m_Data.RewardType == UIRewardType.Complete)
                {
                    this.m_InProgressObj.SetActive(false);
                    this.m_CanRewardObj.SetActive(false);
                    this.m_CompleteObj.SetActive(true);
                    this.m_RotImage.SetActive(false);
                }
                // HadCount is already capped at NeedCount, so with a target of 5 and 7 done the
                // slider reads 1 and the text reads 5/5.
                this.m_ProgressSlider.value = ((float)this.m_Data.HadCount) / ((float)this.m_Data.Data.NeedCount);
                this.m_SliderText.text = string.Format("{0}/{1}", this.m_Data.HadCount, this.m_Data.Data.NeedCount);
                this.m_RewardImage.sprite = SpriteUtility.GetSprite(this.m_Data.Data.Reward.Data.ItemIcon);
                this.m_RewardCount.text = this.m_Data.Data.Reward.Count.ToString();
                // The restyling lists follow the same state as the backgrounds, so sprites and
                // text match the active background.
                GameUIManager.Instance.ChangeAllRewardUIType(this.m_RewardItemSprites, this.m_Data.RewardType);
                GameUIManager.Instance.ChangeAllRewardUIType(this.m_RewardItemText, this.m_Data.RewardType);
            }
        }

        private void OnItemClick(EquipItemData data)
        {
            GameUIManager.Instance.OpenItemInfo(data);
        }

        public void OnClick()
        {
            this.m_Data.OnClick();
        }
    }
}
