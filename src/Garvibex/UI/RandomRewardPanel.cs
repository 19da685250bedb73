/*
 * Shows a reward box for one item or a list. The first click on the get button plays the box-open
 * animation. One second later it opens the get-reward panel with the stored items and double flag
 * and closes this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.UI
{
    public class RandomRewardPanel : UIPanelBase
    {
        public Text m_RewardText;
        public Image m_RewardImage;
        public GameObject m_BoxAnimLoop;
        public GameObject m_BoxAnimOpen;
        /// <summary>
        /// Rewards handed to the get-reward panel; each InitPanel clears and refills it.
        /// </summary>
        private List<UserItemData> m_data = new List<UserItemData>();

        /// <summary>
        /// Set on the first get-button click and cleared by InitPanel, so repeated clicks cannot
        /// start a second timer or open the reward panel twice.
        /// </summary>
        private bool m_StartGetRewardAnim = false;
        private bool m_IsDouble = false;

        public void InitPanel(UserItemData data, string text, bool isdouble)
        {
            m_data.Clear();
            m_data.Add(data);
            m_RewardText.text = text;
            this.m_BoxAnimLoop.SetActive(true);
            this.m_BoxAnimOpen.SetActive(false);
            m_StartGetRewardAnim = false;
            m_IsDouble = isdouble;
            AudioManager.Instance.Play(AudioType.Audio_Box);
            ShowPanelDirect(UIPanelType.RandomRewardPanel,false);
        }

        public void InitPanel(List<UserItemData> datalist, string text, bool isdouble)
        {
            m_data.Clear();
            m_data.AddRange(datalist);
            m_RewardText.text = text;
            this.m_BoxAnimLoop.SetActive(true);
            this.m_BoxAnimOpen.SetActive(false);
            m_StartGetRewardAnim = false;
            m_IsDouble = isdouble;
            AudioManager.Instance.Play(AudioType.Audio_Box);
            ShowPanelDirect(UIPanelType.RandomRewardPanel, false);
        }

        public void GetButtonClick()
        {
            if (!m_StartGetRewardAnim)
            {
                m_StartGetRewardAnim = true;
                AudioManager.Instance.PlayButtonClick();
                this.m_BoxAnimLoop.SetActive(false);
                this.m_BoxAnimOpen.SetActive(true);
                // The one-second delay lets the open animation play before this panel closes.
                PelviRio.UnityTimer.Instance.StartTimer(1f, delegate()
                {
                    GameUIManager.Instance.OpenGetRewardPanel(m_data, m_IsDouble);
                    ClosePanelDirect(true);
                });
            } 
        }
    }
}
