/*
 * A grid cell for one special-login reward day. InitItem takes an SpeLoginRewardItemData and
 * redraws only when it receives a different data object. Refresh fills the fixed reward slots,
 * hides the spare ones, and sets the claimed mark and claim button from the entry's state. The
 * claim button hands control back through the data object's callback.
 */
using PelviRio.UI;
using PelviRio;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine;

namespace Garvibex.UI
{
    public class SpeLoginRewardItem : DragItem
    {
        public List<PackageItem> m_RewardItems;
        public Text m_Title;
        public Button m_RewardButton;
        public Image m_HadGet;

        private SpeLoginRewardItemData m_Data;
        public SpeLoginRewardItemData Data
        {
            get
            {
                return m_Data;
            }
        }

        public override void InitItem(IDragItemData data)
        {
            // Any other data type makes this cast throw InvalidCastException.
            SpeLoginRewardItemData dataSource = (SpeLoginRewardItemData)data;
            // This is a reference comparison. SpeLoginRewardPanel creates new data objects on
            // every refresh, so each rebuild redraws the cell even when the content is equal.
            if (m_Data != dataSource)
            {
                m_Data = dataSource;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                for (int i = 0; i < m_RewardItems.Count; ++i)
                {
                    // Slots beyond the reward count are hidden; rewards beyond the slot count are
                    // not shown.
                    if (i < m_Data.Data.Reward.Count)
                    {
                        m_RewardItems[i].gameObject.SetActive(true);
                        m_RewardItems[i].InitItem(new PackageItemData(m_Data.Data.Reward[i], OnItemClick));
                        m_RewardItems[i].Refresh();
                    }
                    else
                    {
                        m_RewardItems[i].gameObject.SetActive(false);
                    }
                }

                // HadGet shows the mark and hides the button. CanGet shows only the button. None
                // or any other state hides both.
                if (m_Data.State == SignState.HadGet)
                {
                    m_HadGet.enabled = true;
                    m_RewardButton.gameObject.SetActive(false);
                }
                else if(m_Data.State == SignState.CanGet)
                {
                    m_HadGet.enabled = false;
                    m_RewardButton.gameObject.SetActive(true);
                }
                else
                {
                    m_HadGet.enabled = false;
                    m_RewardButton.gameObject.SetActive(false);
                }

                // The title shows the reward entry's numeric Id.
                m_Title.text = m_Data.Data.Id.ToString();
            }
        }

        private void OnItemClick(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }

        /// <summary>
        /// Depends on InitItem having set m_Data.
        /// </summary>
        public void OnClick()
        {
            m_Data.OnClick();
        }
    }
}
