/*
 * Shows one notice in detail, with its title, a scrollable body and as many attachment slots as
 * m_AttachMent holds, and claims the attachments when the reward button is pressed.
 * SystemNoticePanel calls InitPanel with the clicked notice. OnReward credits the items, saves the
 * notice box, rebuilds the owning panel through m_Manager and opens the reward popup. Both buttons
 * close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.UI
{
    public class NoticeInfoPanel : UIPanelBase
    {
        public Text m_NoticeName;
        public Text m_Info;
        public ScrollRect m_Scroll;
        public RectTransform m_InfoBgRect;
        public GameObject m_AttachObj;
        public Text m_RewardButton;
        /// <summary>
        /// Fixed set of attachment slots. A notice with more attachments than slots shows only the
        /// first m_AttachMent.Count of them.
        /// </summary>
        public List<PackageItem> m_AttachMent = new List<PackageItem>();
        public SystemNoticePanel m_Manager;
        /// <summary>
        /// Notice currently displayed, which OnReward reads, so InitPanel must run first. InitPanel
        /// with null does nothing, and does not even show the panel.
        /// </summary>
        UserNoticeData m_Data;

        public void InitPanel(UserNoticeData data)
        {
            m_Data = data;
            if (m_Data != null)
            {
                m_NoticeName.text = m_Data.NoticeName;
                m_Info.text = m_Data.NoticeInfo;

                // Slots past the attachment count are hidden, so a slot filled for an earlier
                // notice never shows stale items.
                for (int i = 0; i < m_AttachMent.Count; i++)
                {
                    if (i < m_Data.AttachMent.Count)
                    {
                        m_AttachMent[i].gameObject.SetActive(true);
                        m_AttachMent[i].InitItem(new PackageItemData(m_Data.AttachMent[i], OnAttchmentClick));
                    }
                    else
                    {
                        m_AttachMent[i].gameObject.SetActive(false);
                    }
                }

                // The body background is shorter (height 352) when the attachment row is visible
                // and taller (514) when it is not. The button reads Get or Close to match.
                if (m_Data.AttachMent.Count > 0)
                {
                    m_AttachObj.SetActive(true);
                    m_InfoBgRect.sizeDelta = new Vector2(556, 352);
                    m_RewardButton.text = GameUtility.GetString(StringType.Get);
                }
                else
                {
                    m_AttachObj.SetActive(false);
                    m_InfoBgRect.sizeDelta = new Vector2(556, 514);
                    m_RewardButton.text = GameUtility.GetString(StringType.Close);
                }

                // The content height is set to the text's preferred height and scrolled back to
                // the top. Scrolling is turned off when that height fits inside the scroll view:
                // for example, text 300 high in a view 400 high stays fixed.
                m_Scroll.content.sizeDelta = new Vector2(m_Scroll.content.sizeDelta.x, m_Info.preferredHeight);
                m_Scroll.content.anchoredPosition = Vector2.zero;
                if (m_Scroll.content.sizeDelta.y < m_Scroll.GetComponent<RectTransform>().rect.height)
                {
                    m_Scroll.enabled = false;
                }
                else
                {
                    m_Scroll.enabled = true;
                }

                ShowPanel(UIPanelType.NoticeInfoPanel, true, true);
            }
        }

        void OnAttchmentClick(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }

        public void OnExitClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }

        public void OnReward()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Only a notice with attachments is claimed; otherwise the panel just closes. A bonus
            // notice is removed from the box after its attachments are taken, while other types
            // stay.
            if (m_Data != null && m_Data.AttachMent.Count > 0)
            {
                List<UserItemData> getreward = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetAttachMent(m_Data);
                if (m_Data.NoticeType == NoticeType.BonusNotice)
                {
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(m_Data.NoticeId);
                }
                for (int i = 0; i < getreward.Count; i++)
                {
                    Singleton<UserDataManager>.Instance.AddItem(getreward[i]);
                }
                // The box is saved before m_Manager.InitPanel, which reloads the list from the
                // notice box and switches back to the system tab.
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                m_Manager.InitPanel();
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(getreward);
            }
            ClosePanel();
        }
    }
}
