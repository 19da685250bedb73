/*
 * Draws one friend row in a scrolling drag grid and lets the row expand, switch into delete mode
 * or send an energy request. FriendItemData carries the friend's info, rank, current mode and a
 * click callback. The grid hands this data to InitItem, which stores it and calls Refresh to
 * redraw the widgets. Clicking the row toggles its expanded state and reports back through the
 * data's callback, so the owning panel can collapse the previously selected row. The row mode is
 * stored on the data object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class FriendItem : DragItem
    {
        public RectTransform m_BgRect;
        public Image m_FriendIcon;
        public Text m_FriendName;
        public Text m_FriendProgress;
        public Text m_FriendActiveTime;

        public Text m_FriendStarCount;
        public Text m_FriendRank;

        public Text m_FriendInfo_LastLogin;
        public Text m_FriendInfo_FriendAct;

        public Image m_RankImage;

        public Toggle m_DelToggle;
        public GameObject m_RequestEnergyButton;
        public GameObject m_HadRequestImage;

        public GameObject m_InfoObj;
        public GameObject m_RankObj;
        public GameObject m_NormalTypeObj;
        public GameObject m_DelTypeObj;

        /// <summary>
        /// Kept in sync by SetSelect, so a row collapsed from outside toggles correctly on its next
        /// click.
        /// </summary>
        private bool m_ItemSelect = false;
        private FriendItemData m_Data;
        /// <summary>
        /// Cached from the user data on each Refresh and set immediately on click, so the button
        /// swaps before anything is sent.
        /// </summary>
        private bool m_HadAskEnergy = false;

        public bool ItemSelect { get { return m_ItemSelect; } }
        public FriendItemData Data { get { return m_Data; } }

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            FriendItemData d = (FriendItemData)data;
            // A rebind with the same data object skips Refresh. After ClearData, m_Data is null,
            // so the next bind always refreshes.
            if (d != m_Data || d.Type != m_Data.Type)
            {
                m_Data = d;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                if (m_Data.Data.SocialPortrait != null)
                {
                    m_FriendIcon.sprite = m_Data.Data.SocialPortrait;
                }
                else
                {
                    m_FriendIcon.sprite = SpriteUtility.GetPortrait(m_Data.Data.IconIndex);
                }

                m_FriendName.text = m_Data.Data.Name;

                // A UDID equal to the literal "index" gets blank progress and active-time fields.
                if (m_Data.Data.UDID != "index")
                {
                    m_FriendProgress.text = m_Data.Data.Progress.ToString();
                    m_FriendActiveTime.text = m_Data.Data.ActiveTime;
                }
                else
                {
                    m_FriendProgress.text = string.Empty;
                    m_FriendActiveTime.text = string.Empty;
                }

                m_FriendStarCount.text = m_Data.Data.TotalStar.ToString();
                m_FriendRank.text = m_Data.Rank.ToString();

                // Ranks 1 to 3 show a sprite named from the rank; for example, rank 2 loads
                // "RankPanel_Rank2". Rank 4 and beyond hide the image and show the rank object
                // instead.
                bool isShowRank = m_Data.Rank < 4 ? true : false;
                m_RankImage.enabled = isShowRank;
                m_RankObj.SetActive(!isShowRank);
                if (isShowRank)
                {
                    string spriteName = string.Format("RankPanel_Rank{0}", m_Data.Rank);
                    m_RankImage.sprite = SpriteUtility.GetSprite(spriteName);
                }

                TimeSpan ts = Singleton<TimeManager>.Instance.GetLeftTime(m_Data.Data.ActiveDate);
                // The day count is taken as absolute, so the sign of the span does not matter. For
                // example, 0 days gives the today text and 3 gives the day-count text with 3.
                // Values from 7 to 29 give the more-than-week text, and 30 or more give the
                // more-than-month text.
                int manageday = Mathf.Abs(ts.Days);
                if (manageday < 1)
                    m_FriendActiveTime.text = GameUtility.GetString(StringType.Friend_FriendActiveTime_Today);
                else if (manageday < 7)
                    m_FriendActiveTime.text = string.Format(GameUtility.GetString(StringType.Friend_FriendActiveTime_Hadday), manageday);
                else if (manageday < 30)
                    m_FriendActiveTime.text = GameUtility.GetString(StringType.Friend_FriendActiveTime_MoreThanWeek);
                else
                    m_FriendActiveTime.text = GameUtility.GetString(StringType.Friend_FriendActiveTime_MoreThanMonth);

                m_FriendInfo_LastLogin.text = m_FriendActiveTime.text;
                m_FriendInfo_FriendAct.text = m_Data.Data.FriendAct.ToString();

                m_HadAskEnergy = Singleton<UserDataManager>.Instance.UserInfoData.IsRequsetAskEnergySend(m_Data.Data.UDID);

                // Each refresh collapses the row and forces the mode widgets to match the data's
                // Type, since a reused item may still show another friend's state.
                SetSelect(false);
                RefreshAskRequest();
                RefreshType(m_Data.Type, true);

            }
        }

        private void RefreshAskRequest()
        {
            m_RequestEnergyButton.SetActive(!m_HadAskEnergy);
            m_HadRequestImage.SetActive(m_HadAskEnergy);
        }

        public void OnClick()
        {
            if (m_Data != null)
            {
                m_ItemSelect = !m_ItemSelect;
                SetSelect(m_ItemSelect);
                m_Data.OnClick(this, m_ItemSelect);
            }
        }

        public void OnRequestEnergyClick()
        {
            if (!m_HadAskEnergy)
            {
                // The flag and button change first. The stored request record is then checked
                // again, so a request already recorded in the user data is not sent twice.
                m_HadAskEnergy = true;
                RefreshAskRequest();

                if (!Singleton<UserDataManager>.Instance.UserInfoData.IsRequsetAskEnergySend(m_Data.Data.UDID))
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.SendAskEnergyRequest(m_Data.Data.UDID);

                    List<string> SendFriends = new List<string>();
                    SendFriends.Add(m_Data.Data.UDID);

                    // One message goes to this single friend, with the same NoticeArg value the
                    // request panel uses for energy requests. Afterwards the daily task count is
                    // raised and the info data saved.
                    SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                    cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    cmd.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                    cmd.IconIndex = Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                    cmd.NoticeType = NoticeType.RequestEnergyNotice.ToString();
                    cmd.NoticeArg = 3;
                    cmd.SendFriends = SendFriends;
                    NetworkManager.Instance.Send(cmd);

                    Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.RequestEnergy, false);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                }
            }
        }

        public void SetSelect(bool select)
        {
            if (select)
            {
                // Expanded rows are 200 high and collapsed rows 90, with the width unchanged; the
                // owning panel re-lays out the grid after a selection change.
                m_BgRect.sizeDelta = new Vector2(m_BgRect.sizeDelta.x, 200.0f); 
                m_InfoObj.SetActive(true);
            }
            else
            {
                m_BgRect.sizeDelta = new Vector2(m_BgRect.sizeDelta.x, 90.0f);
                m_InfoObj.SetActive(false);
            }

            m_ItemSelect = select;
        }

        public void RefreshType(FriendInfoType type,bool force = false)
        {
            // Skips work when the mode is unchanged unless force is set. Every real switch clears
            // the delete toggle, so no earlier check carries into the new mode.
            if (m_Data.Type != type || force)
            {
                m_DelToggle.isOn = false;
                m_Data.Type = type;
                bool isNormalType = m_Data.Type == FriendInfoType.Normal;
                m_NormalTypeObj.SetActive(isNormalType);
                m_DelTypeObj.SetActive(!isNormalType);
            }
        }
    }

    /// <summary>
    /// Grid data for one friend row; the Type setter lets rows change mode without the data being
    /// rebuilt.
    /// </summary>
    public class FriendItemData : IDragItemData
    {
        private FriendInfo m_Data;
        private Callback<FriendItem,bool> m_Callback;
        private int m_Rank;
        private FriendInfoType m_Type;

        public FriendItemData(FriendInfo data, FriendInfoType type, int rank, Callback<FriendItem,bool> callback)
        {
            m_Data = data;
            m_Callback = callback;

            m_Rank = rank;
            m_Type = type;
        }

        public FriendInfo Data { get { return m_Data; } }
        public int Rank { get { return m_Rank; } }
        public FriendInfoType Type { get { return m_Type; }set { m_Type = value; } }

        public void OnClick(FriendItem item,bool isSelect)
        {
            if (m_Callback != null)
                m_Callback(item,isSelect);
        }
    }
}
