/*
 * Runs the notice box: a tabbed list of notices per NoticeType, with actions on each row and two
 * bulk buttons. RefreshNoticeBox loads the current tab's notices into m_SelectData, deletes
 * expired ones and rebuilds the grid. RefreshGainButton then uses the same list to decide whether
 * the get-all and confirm-all buttons appear. Row clicks arrive through OnNoticeClick, which
 * handles each notice type, saves the notice box and rebuilds the list. Friend energy requests
 * accepted here are only queued, then sent to the server as one command when the exit button
 * closes the panel. The list also rebuilds whenever EventSystem raises RefreshNoticeBoxHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using System;
using Garvibex;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class SystemNoticePanel : UIPanelBase, IToggleManager
    {
        public UGUI_Gird m_Gird;
        public NoticeInfoPanel m_InfoPanel;
        public ToggleManager m_ToggleManager;
        public Text m_NonItemText;
        public RectTransform m_AllGetButton;
        public RectTransform m_AllOkButton;
        /// <summary>
        /// Layout positions captured in Awake, before anything moves the buttons. RefreshGainButton
        /// restores or reuses them.
        /// </summary>
        Vector2 m_AllGetButtonDefaultPos;
        Vector2 m_AllOkButtonDefaultPos;

        /// <summary>
        /// UDIDs of friends whose energy requests were accepted, added with no duplicate check.
        /// They are sent, and the list replaced, on exit.
        /// </summary>
        List<string> m_TrySendFriendEnergy = new List<string>();
        NoticeType m_SelectType = NoticeType.SystemNotice;

        /// <summary>
        /// Notices of the current tab as last fetched. RefreshGainButton and both bulk handlers
        /// work from this list, so it must be refetched after deletions.
        /// </summary>
        List<UserNoticeData> m_SelectData = new List<UserNoticeData>();

        void Awake()
        {
            m_AllGetButtonDefaultPos = new Vector2(m_AllGetButton.anchoredPosition.x, m_AllGetButton.anchoredPosition.y);
            m_AllOkButtonDefaultPos = new Vector2(m_AllOkButton.anchoredPosition.x, m_AllOkButton.anchoredPosition.y);
        }

        void Start()
        {
            // The handler is attached in Start and removed in OnDestroy. The singleton may already
            // be gone by then, which is why UnRegisterEvent checks it for null.
            RegisterEvent();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        public void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.RefreshNoticeBoxHandler += RefreshNoticeBox;
        }

        public void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshNoticeBoxHandler -= RefreshNoticeBox;
            }
        }

        public override void InitPanelWithOutArg()
        {
            InitPanel();
            ShowPanelDirect(UIPanelType.SystemNoticePanel, false);
        }

        void RefreshNoticeBox(object obj, EventArgs arg)
        {
            // External refreshes always rebuild the current tab and reset the content position.
            RefreshNoticeBox(m_SelectType, true);
        }

        public void InitPanel()
        {
            // Opening always starts on the system tab.
            m_SelectType = NoticeType.SystemNotice;
            m_ToggleManager.Init(this, (int)m_SelectType);
            RefreshNoticeBox(m_SelectType, true);
        }

        void RefreshNoticeBox(NoticeType type, bool HardRefresh = false, bool ReSetContentPos = true)
        {
            // Without HardRefresh the list is rebuilt only when the tab changes, so selecting the
            // active tab does nothing.
            if (type != m_SelectType || HardRefresh)
            {
                m_SelectType = type;
                m_SelectData = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetDataByType(m_SelectType);
                // The empty-list text is decided from the count fetched before expired notices are
                // removed.
                bool ishaveItem = m_SelectData.Count > 0;
                m_NonItemText.enabled = !ishaveItem;
                m_Gird.ClearData(ReSetContentPos);
                for (int i = 0; i < m_SelectData.Count; i++)
                {
                    // Notices with no hours left are deleted from the box instead of being listed.
                    if (m_SelectData[i].InvalidTime.TotalHours > 0)
                    {
                        m_Gird.AddData(new NoticeItemData(m_SelectData[i], m_SelectType, OnNoticeClick));
                    }
                    else
                    {
                        Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(m_SelectData[i].NoticeId);
                    }
                }
                m_Gird.Validate();
                RefreshGainButton();
            }
        }

        void RefreshGainButton()
        {
            bool CanGetReward = false;
            bool CanOk = false;
            for (int i = 0; i < m_SelectData.Count; i++)
            {
                if (m_SelectData[i].InvalidTime.TotalHours > 0)
                {
                    NoticeType type = m_SelectData[i].NoticeType;
                    if (m_SelectData[i].AttachMent.Count > 0 || type == NoticeType.SendEnergyNotice)
                    {
                        CanGetReward = true;
                    }
                    else if (type == NoticeType.AddFriendNotice || type == NoticeType.RequestEnergyNotice)
                    {
                        CanOk = true;
                    }
                }
                else
                {
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(m_SelectData[i].NoticeId);
                }
            }
            m_AllGetButton.gameObject.SetActive(CanGetReward);
            m_AllOkButton.gameObject.SetActive(CanOk);
            // With both buttons shown, they keep their layout positions. With only one shown, both
            // move to the confirm button's position so the visible one sits there. With neither
            // shown, both are hidden and their positions stay as they were.
            if (CanGetReward && CanOk)
            {
                m_AllGetButton.anchoredPosition = m_AllGetButtonDefaultPos;
                m_AllOkButton.anchoredPosition = m_AllOkButtonDefaultPos;
            }
            else if (CanGetReward || CanOk)
            {
                m_AllGetButton.anchoredPosition = m_AllOkButtonDefaultPos;
                m_AllOkButton.anchoredPosition = m_AllOkButtonDefaultPos;
            }
        }

        void OnNoticeClick(UserNoticeData data, bool isok)
        {
            // needdel marks a notice this click consumes. It is then deleted, the box saved and
            // the list rebuilt.
            bool needdel = false;
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice)
            {
                // System and bonus notices open the detail panel and are marked read. They are not
                // deleted here; claiming happens in NoticeInfoPanel.OnReward.
                m_InfoPanel.InitPanel(data);
                Singleton<UserDataManager>.Instance.UserNoticeBoxData.ReadNotice(data);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                RefreshNoticeBox(m_SelectType, true);
            }
            else if (data.NoticeType == NoticeType.ResetLevelNotice)
            {
                string str = string.Format(GameUtility.GetString(StringType.ResetLevelNoticeTip), data.FromProgress);
                // Reset-level notices ask for confirmation first. The notice travels as the
                // callback argument to ResetLevelCallBack.
                Singleton<GameUIManager>.Instance.OpenConBox(str, ResetLevelCallBack, data);
            }
            else if (data.NoticeType == NoticeType.SendEnergyNotice)
            {
                // Energy gifts are capped per day by comparing HadGetEnergyCount with
                // MaxGetEnergyOnDay. At the cap the notice stays in the box.
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadGetEnergyCount < Singleton<UserDataManager>.Instance.UserInfoData.MaxGetEnergyOnDay)
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.HadGetEnergyCount++;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                    Singleton<UserDataManager>.Instance.AddItem(Garvibex.GameUtility.SmEnergyItem);
                    needdel = true;
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.Notice_HadGetEnergyMax);
                }
            }
            else if (data.NoticeType == NoticeType.AddFriendNotice)
            {
                //同意添加请求
                if (isok)
                {
                    // A full friend list returns early, so the request stays in the box. Declining
                    // deletes it without contacting the server.
                    if (Singleton<UserDataManager>.Instance.UserInfoData.IsFriendMax())
                    {
                        Singleton<GameUIManager>.Instance.ShowMessage(StringType.FriendMax);
                        return;
                    }
                    else
                    {
                        // The friend is added locally, and the server is sent this player's UDID
                        // and the sender's.
                        Singleton<UserDataManager>.Instance.UserInfoData.AddFriend(data);
                        AddFriendCmd cmd = new AddFriendCmd();
                        cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                        cmd.FriendUDID = data.FromUDID;
                        NetworkManager.Instance.Send(cmd);
                        needdel = true;
                    }
                }
                else
                {
                    needdel = true;
                }
            }
            else
            {
                // Remaining types are dismissed on any click. Accepted energy requests are queued
                // and sent in one batch on exit.
                needdel = true;
                if (data.NoticeType == NoticeType.RequestEnergyNotice && isok)
                {
                    m_TrySendFriendEnergy.Add(data.FromUDID);
                }
            }

            if (needdel)
            {
                Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(data.NoticeId);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                // Passes ReSetContentPos false to m_Gird.ClearData, unlike the opening and event
                // refreshes.
                RefreshNoticeBox(m_SelectType, true, false);
                RefreshGainButton();
            }
        }

        void ResetLevelCallBack(object data)
        {
            UserNoticeData d = (UserNoticeData)data;
            // The level is reset only when the notice's progress is ahead of the player's.
            // FromProgress 12 with a current index of 8 resets to 12 and loads the main level,
            // while a current index of 15 changes nothing. Either way the notice is deleted and
            // the panel closed.
            if (d.FromProgress > Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex)
            {
                Singleton<UserDataManager>.Instance.UserLevelData.ResetLevel(d.FromProgress);
                LevelManager.Instance.LoadLevel(Level.Main);
            }
            Singleton<GameUIManager>.Instance.CloseConBox();
            Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(d.NoticeId);
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
            ClosePanelDirect(true);
        }

        /// <summary>
        /// 一键领取
        /// </summary>
        public void OnAllGetButtonClick()
        {
            // Rewards from all notices are merged into this list by item id and then granted at
            // once.
            List<UserItemData> getreward = new List<UserItemData>();
            for (int i = 0; i < m_SelectData.Count; i++)
            {
                NoticeType type = m_SelectData[i].NoticeType;
                if (type == NoticeType.SendEnergyNotice)
                {
                    // Energy notices past the daily cap are skipped and stay in the box. The
                    // raised count is saved with InfoData below.
                    if (Singleton<UserDataManager>.Instance.UserInfoData.HadGetEnergyCount < Singleton<UserDataManager>.Instance.UserInfoData.MaxGetEnergyOnDay)
                    {
                        Singleton<UserDataManager>.Instance.UserInfoData.HadGetEnergyCount++;
                        AddToList(getreward, new UserItemData(Garvibex.GameUtility.SmEnergyItem));
                        Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(m_SelectData[i].NoticeId);
                    }
                }
                else
                {
                    if (m_SelectData[i].AttachMent.Count > 0)
                    {
                        // Only system and bonus notices with attachments are claimed. Bonus
                        // notices are deleted afterwards, and system notices stay, marked read.
                        if (type == NoticeType.SystemNotice || type == NoticeType.BonusNotice)
                        {
                            Singleton<UserDataManager>.Instance.UserNoticeBoxData.ReadNotice(m_SelectData[i]);
                            List<UserItemData> noticereward = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetAttachMent(m_SelectData[i]);
                            if(m_SelectData[i].NoticeType == NoticeType.BonusNotice)
                            {
                                Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(m_SelectData[i].NoticeId);
                            }
                            for (int j = 0; j < noticereward.Count; j++)
                            {
                                AddToList(getreward, noticereward[j]);
                            }
                        }
                    }
                }
            }
            // Whenever nothing was collected, for any reason, the energy-cap message is shown.
            if (getreward.Count > 0)
            {
                Singleton<UserDataManager>.Instance.AddItem(getreward);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(getreward);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                RefreshNoticeBox(m_SelectType, true, false);
                RefreshGainButton();
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.Notice_HadGetEnergyMax);
            }
        }

        /// <summary>
        /// Merges by ItemId, adding counts into the entry already in the list. Energy items of
        /// count 1 from three notices end up as one entry of count 3, and the first object added
        /// for that id is the one whose Count changes.
        /// </summary>
        void AddToList(List<UserItemData> getreward, UserItemData data)
        {
            bool isfind = false;
            for (int i = 0; i < getreward.Count; i++)
            {
                if (getreward[i].ItemId == data.ItemId)
                {
                    getreward[i].Count += data.Count;
                    isfind = true;
                    break;
                }
            }
            if (!isfind)
            {
                getreward.Add(data);
            }
        }

        /// <summary>
        /// 一键确认
        /// </summary>
        public void OnAllOkButtonClick()
        {
            // Deletes every add-friend and energy-request notice in the current tab.
            bool isdelete = false;
            for (int i = 0; i < m_SelectData.Count; i++)
            {
                NoticeType type = m_SelectData[i].NoticeType;
                if (type == NoticeType.AddFriendNotice)
                {
                    // When the friend list is full, the request is still deleted, with no friend
                    // added and nothing sent.
                    if (!Singleton<UserDataManager>.Instance.UserInfoData.IsFriendMax())
                    {
                        Singleton<UserDataManager>.Instance.UserInfoData.AddFriend(m_SelectData[i]);
                        AddFriendCmd cmd = new AddFriendCmd();
                        cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                        cmd.FriendUDID = m_SelectData[i].FromUDID;
                        NetworkManager.Instance.Send(cmd);
                    }
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(m_SelectData[i].NoticeId);
                    isdelete = true;
                }
                else if (type == NoticeType.RequestEnergyNotice)
                {
                    m_TrySendFriendEnergy.Add(m_SelectData[i].FromUDID);
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(m_SelectData[i].NoticeId);
                    isdelete = true;
                }
            }
            if (isdelete)
            {
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                RefreshNoticeBox(m_SelectType, true, false);
                RefreshGainButton();
            }
        }

        public void ToggleClick(int index)
        {
            // Tab switches use a soft refresh, so selecting the active tab keeps the list as it
            // is.
            NoticeType type = (NoticeType)index;
            RefreshNoticeBox(type);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Queued energy replies go out together as a single SendFriendsMessageCmd.
            if (m_TrySendFriendEnergy.Count > 0)
            {
                SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                cmd.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                cmd.IconIndex = Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                cmd.NoticeArg = 3;
                cmd.NoticeType = NoticeType.SendEnergyNotice.ToString();
                cmd.SendFriends = m_TrySendFriendEnergy;
                NetworkManager.Instance.Send(cmd);
                // A new list is assigned instead of clearing the old one, so the list referenced
                // by cmd.SendFriends keeps its entries.
                m_TrySendFriendEnergy = new List<string>();
            }
            ClosePanelDirect(true);
        }
    }
}
