/*
 * Shows one character reward quest as a list row: quest name, description, reward icon and count,
 * and either its progress or its claim state. A grid hands it a CharRewardItemData through
 * InitItem, which stores it and calls Refresh only when the wrapped UserCharRewardData changes.
 * Refresh reads every shown value from that object and switches the widgets by its UIRewardType. A
 * click on the row goes back through the data wrapper's callback, so the row itself never changes
 * reward state.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using PelviRio.UI;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CharRewardItem : DragItem
    {
        [Tooltip("奖励物品的图片")]
        public Image m_RewardImage;
        [Tooltip("奖励物品的名称")]
        public Text m_RewardName;
        [Tooltip("奖励任务的描述")]
        public Text m_RewardDes;
        [Tooltip("当前完成度的滑动条")]
        public Slider m_ProgressSlider;
        [Tooltip("当前完成度的文本")]
        public Text m_SliderText;
        [Tooltip("奖励物品的数量")]
        public Text m_RewardText;
        [Tooltip("已经完成标志")]
        public GameObject m_CompleteObj;
        [Tooltip("领取奖励按钮")]
        public Button m_RewardButton;
        [Tooltip("领取按钮旋转图片")]
        public Image m_RewardRotImage;
        [Tooltip("已经完成图片")]
        public Image m_CompleteImage;
        [Tooltip("所有以图片形式存在的改变气泡底板的表现")]
        public List<RewardItemSprite> m_RewardItemSprites;
        [Tooltip("所有以图片形式存在的改变气泡底板的表现")]
        public List<RewardItemText> m_RewardItemText;
        /// <summary>
        /// Wrapper last bound by InitItem; it is null until the first call, and Refresh and OnClick
        /// do nothing while it is null.
        /// </summary>
        private CharRewardItemData m_Data;

        public override void InitItem(IDragItemData data)
        {
            CharRewardItemData itemData = (CharRewardItemData)data;
            // The wrapped UserCharRewardData is compared by reference, so a new wrapper around the
            // same reward object does not redraw the row, while binding to another reward does.
            if (m_Data == null || (m_Data != null && (m_Data.Data != itemData.Data)))
            {
                m_Data = itemData;
                this.Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                this.m_RewardName.text = this.m_Data.Data.Data.QuestName;
                this.m_RewardDes.text = this.m_Data.Data.Data.QuestDes;
                // Progress fraction from the two counts, e.g. 3 of 10 gives 0.3; RefreshType caps
                // HadCount at NeedCount, so once it has run the value stays at 1 or below.
                this.m_ProgressSlider.value = ((float)this.m_Data.Data.HadCount) / ((float)this.m_Data.Data.NeedCount);
                this.m_SliderText.text = string.Format("{0}/{1}", this.m_Data.Data.HadCount, this.m_Data.Data.NeedCount);
                this.m_RewardImage.sprite = SpriteUtility.GetSprite(this.m_Data.Data.Data.Reward.Data.ItemIcon);
                this.m_RewardText.text = this.m_Data.Data.Data.Reward.Count.ToString();
                // Each state shows exactly one of claim button, completed marker and slider; the
                // spinning image goes with the claim button and the completed image with the
                // marker.
                if (this.m_Data.Data.Type == UIRewardType.CanReward)
                {
                    this.m_RewardButton.gameObject.SetActive(true);
                    this.m_CompleteObj.SetActive(false);
                    this.m_ProgressSlider.gameObject.SetActive(false);
                    this.m_RewardRotImage.enabled = true;
                    this.m_CompleteImage.enabled = false;
                }
                else if (this.m_Data.Data.Type == UIRewardType.Complete)
                {
                    this.m_RewardButton.gameObject.SetActive(false);
                    this.m_CompleteObj.SetActive(true);
                    this.m_ProgressSlider.gameObject.SetActive(false);
                    this.m_RewardRotImage.enabled = false;
                    this.m_CompleteImage.enabled = true;
                }
                else
                {
                    // Any other state, InProgress or the initial None, shows only the progress
                    // slider.
                    this.m_RewardButton.gameObject.SetActive(false);
                    this.m_CompleteObj.SetActive(false);
                    this.m_ProgressSlider.gameObject.SetActive(true);
                    this.m_RewardRotImage.enabled = false;
                    this.m_CompleteImage.enabled = false;
                }
                // Both restyling lists are switched to the same state as the widgets, so
                // background sprites and text styles match what is shown.
                GameUIManager.Instance.ChangeAllRewardUIType(this.m_RewardItemSprites, this.m_Data.Data.Type);
                GameUIManager.Instance.ChangeAllRewardUIType(this.m_RewardItemText, this.m_Data.Data.Type);
            }
        }

        /// <summary>
        /// Hands the click to the callback held by the data wrapper; the click is ignored before
        /// the first InitItem.
        /// </summary>
        public void OnClick()
        {
            if (this.m_Data != null)
            {
                this.m_Data.OnClick();
            }
        }
    }
}
