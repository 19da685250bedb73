/*
 * Draws one row of the notice list and sends its button presses back to the panel that built it.
 * NoticeItemData pairs a notice with the tab it is listed under and a callback. The drag grid
 * hands that data to NoticeItem.InitItem, and Refresh picks the icon, buttons, expiry text and
 * gray or normal styling from the notice type. OnClick passes the accept flag through the data
 * object to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelviRio.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class NoticeItem : DragItem
    {
        public Text m_NoticeName;
        public Text m_Info;
        public Text m_InvalidDate;
        /// <summary>
        /// 系统公告不同类型，文字读取也不一样
        /// </summary>
        public Text m_ButtonText;
        public Image m_NoticeImage;
        public Image m_FriendIcon;
        public GameObject m_SystemNoticeButton;
        public GameObject m_AddFriendButton;
        public GameObject m_RequestEnergy;
        public List<RewardItemSprite> m_NeedChangeSprite = new List<RewardItemSprite>();
        public List<RewardItemText> m_NeedChangeText = new List<RewardItemText>();

        /// <summary>
        /// Data behind this row. ClearData nulls it so that the next InitItem redraws, even with
        /// the same data object.
        /// </summary>
        NoticeItemData m_Data;
        public override void ClearData()
        {
            m_Data = null;
        }
        public override void InitItem(IDragItemData data)
        {
            // A redraw happens only when a different NoticeItemData instance arrives; passing the
            // same instance again leaves the row as it is. SystemNoticePanel builds new instances
            // on each rebuild, so rows redraw after every refresh.
            NoticeItemData d = (NoticeItemData)data;
            //礼物领取后了的物品刷新重置
            if (d != m_Data || (m_Data != null && d.Data.IsRead != m_Data.Data.IsRead))
            {
                m_Data = d;
                Refresh();
            }
        }
        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_NoticeName.text = m_Data.Data.NoticeName;

                string mmsg = m_Data.Data.NoticeInfo;
                // Truncation applies only under the system tab and is keyed on the tab, not on the
                // notice's own type. A 40 character body becomes its first 27 characters plus
                // "...", while a 28 character body is shown whole.
                if (m_Data.Data.NoticeInfo.Length > 28 && m_Data.InNoticeBox == NoticeType.SystemNotice)
                {
                    mmsg = mmsg.Substring(0, 27);
                    mmsg += "...";
                }
                m_Info.text = mmsg;

                // Whole days are shown when at least one remains, otherwise hours. If the hours
                // are negative too, the previous text is kept.
                if (m_Data.Data.InvalidTime.Days > 0)
                    m_InvalidDate.text = m_Data.Data.InvalidTime.Days.ToString() + GameUtility.GetString(StringType.Common_Day);
                else if (m_Data.Data.InvalidTime.Hours >= 0)
                    m_InvalidDate.text = m_Data.Data.InvalidTime.Hours.ToString() + GameUtility.GetString(StringType.Common_Hour);

                // Unread notices get the new marker.
                GameUtility.AddNewMask(this.gameObject, !m_Data.Data.IsRead);


                // System and bonus notices share the system button, grayed once the notice is
                // read. The label asks the player to get attachments if there are any, otherwise
                // to mark the notice read.
                if (m_Data.Data.NoticeType == NoticeType.SystemNotice || m_Data.Data.NoticeType == NoticeType.BonusNotice)
                {
                    m_NoticeImage.enabled = true;
                    m_FriendIcon.gameObject.SetActive(false);

                    m_SystemNoticeButton.SetActive(true);
                    m_AddFriendButton.SetActive(false);
                    m_RequestEnergy.SetActive(false);
                    UIRewardType type = m_Data.Data.IsRead ? UIRewardType.Gray : UIRewardType.Normal;
                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_NeedChangeSprite, type);
                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_NeedChangeText, type);
                    if (m_Data.Data.AttachMent.Count > 0)
                    {
                        m_ButtonText.text = GameUtility.GetString(StringType.Get);
                    }
                    else
                    {
                        m_ButtonText.text = GameUtility.GetString(StringType.Notice_Read);
                    }
                }
                else if (m_Data.Data.NoticeType == NoticeType.ResetLevelNotice)
                {
                    // Reset-level notices use the same layout and read styling but show a reset
                    // label.
                    m_NoticeImage.enabled = true;
                    m_FriendIcon.gameObject.SetActive(false);

                    m_SystemNoticeButton.SetActive(true);
                    m_AddFriendButton.SetActive(false);
                    m_RequestEnergy.SetActive(false);
                    UIRewardType type = m_Data.Data.IsRead ? UIRewardType.Gray : UIRewardType.Normal;
                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_NeedChangeSprite, type);
                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_NeedChangeText, type);
                    m_ButtonText.text = GameUtility.GetString(StringType.Common_Reset);
                }
                else
                {
                    // Remaining types come from friends, so the sender's portrait replaces the
                    // notice image. Send-energy notices show m_RequestEnergy, and every other type
                    // here shows the add-friend button.
                    m_NoticeImage.enabled = false;
                    m_FriendIcon.gameObject.SetActive(true);

                    m_SystemNoticeButton.SetActive(false);
                    m_FriendIcon.sprite = SpriteUtility.GetPortrait(m_Data.Data.FromIconIndex);
                    if (m_Data.Data.NoticeType == NoticeType.SendEnergyNotice)
                    {
                        m_AddFriendButton.SetActive(false);
                        m_RequestEnergy.SetActive(true);
                    }
                    else
                    {
                        m_AddFriendButton.SetActive(true);
                        m_RequestEnergy.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// isok comes from the row's buttons and lets the panel tell accepting from declining. A
        /// cleared row ignores the click.
        /// </summary>
        public void OnClick(bool isok)
        {
            if (m_Data != null)
                m_Data.OnClick(isok);
        }
    }

    /// <summary>
    /// Built per notice by SystemNoticePanel. InNoticeBox holds the tab the list was built for.
    /// </summary>
    public class NoticeItemData : IDragItemData
    {
        UserNoticeData m_Data;
        Callback<UserNoticeData, bool> m_Callback;
        NoticeType m_InNoticeBox;
        public NoticeItemData(UserNoticeData data, NoticeType boxtype, Callback<UserNoticeData, bool> callback)
        {
            m_Data = data;
            m_InNoticeBox = boxtype;
            m_Callback = callback;
        }
        public UserNoticeData Data
        {
            get { return m_Data; }
        }

        public NoticeType InNoticeBox
        {
            get { return m_InNoticeBox; }
        }
        public void OnClick(bool isok)
        {
            // A null callback makes the click do nothing.
            if (m_Callback != null)
                m_Callback(m_Data, isok);
        }
    }
}
