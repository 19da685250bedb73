/*
 * Lists the player's friends in a drag grid and runs the delete flow. InitPanel rebuilds the grid
 * from UserInfoData, ranking friends by sorted order and capping the list at MaxFriendCount. It
 * reruns whenever the refresh-friends event fires while the panel is visible. The panel's m_Type
 * and each row's Type move together between Normal and Del: the delete button switches all rows to
 * Del, confirm sends the checked friends to the server and calls DelFriend locally, and cancel
 * switches back. Row clicks come back through OnFriendInfoClick, which keeps a single row
 * expanded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PelviRio.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class FriendPanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;

        public Text m_NoFriend;
        
        public GameObject m_NormalTypeObj;
        public GameObject m_DelTypeObj;

        public Text m_FriendCount;

        private FriendInfoType m_Type = FriendInfoType.Normal;
        private FriendItem m_SelectItem;

        void Start()
        {
            RegistEvent();
        }

        private void OnDestroy()
        {
            // The null check lets teardown proceed even when the event system instance is already
            // gone.
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshFriendsHandler += RefreshFriendPanel;
        }

        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshFriendsHandler -= RefreshFriendPanel;
            }
        }

        private void RefreshFriendPanel(object obj, System.EventArgs arg)
        {
            // Events that arrive while the panel is hidden are ignored; InitPanelWithOutArg
            // rebuilds the list on the next open anyway.
            if (m_IsPanelShow)
            {
                InitPanel();
            }
        }

        public override void InitPanelWithOutArg()
        {
            InitPanel();
            ShowPanelDirect(UIPanelType.FriendPanel,false);
        }

        public void InitPanel()
        {
            // Resets the header to Normal mode, and the rows are rebuilt in Normal mode too, so a
            // pending delete selection is discarded.
            RefreshButton(FriendInfoType.Normal);

            Singleton<UserDataManager>.Instance.UserInfoData.HadUDID();
            List<FriendInfo> friends = Singleton<UserDataManager>.Instance.UserInfoData.Friends;
            // Only the first MaxFriendCount friends after sorting are shown. For example, 53
            // friends with a limit of 50 show "50/50" and rows ranked 1 to 50.
            int count = Mathf.Min(friends.Count, Singleton<UserDataManager>.Instance.UserInfoData.MaxFriendCount);
            m_FriendCount.text = string.Format("{0}/{1}", count, Singleton<UserDataManager>.Instance.UserInfoData.MaxFriendCount);
            friends.Sort();
            m_Gird.ClearData(true);
            for (int i = 0; i < count; i++)
            {
                m_Gird.AddData(new FriendItemData(friends[i],FriendInfoType.Normal, i + 1, OnFriendInfoClick));
            }

            m_Gird.Validate();
            m_Gird.RefreshItemPos();
            // The empty message checks the full friend list, not the capped count.
            m_NoFriend.enabled = friends.Count > 0? false:true;
        }

        private void OnFriendInfoClick(FriendItem item,bool isSelect)
        {
            // Selecting row B collapses the previously selected row A first. Clicking the selected
            // row again clears the reference.
            if (isSelect)
            {
                if (m_SelectItem != null)
                {
                    m_SelectItem.SetSelect(false);
                }
                m_SelectItem = item;
            }
            else
            {
                m_SelectItem = null;
            }
            // Item heights change on select, so positions are recomputed.
            m_Gird.RefreshItemPosByItem();
        }

        private void RefreshButton(FriendInfoType type)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Header objects only toggle when the mode actually changes.
            if (m_Type != type)
            {
                m_Type = type;
                bool isNormalType = m_Type == FriendInfoType.Normal;
                m_NormalTypeObj.SetActive(isNormalType);
                m_DelTypeObj.SetActive(!isNormalType);
            }
        }

        public void OnDelFriendButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // With no rows, a message is shown instead of entering delete mode.
            if(m_Gird.Items.Count > 0)
            {
                if(m_Type == FriendInfoType.Normal)
                {
                    RefreshButton(FriendInfoType.Del);

                    for(int i = 0; i < m_Gird.Items.Count; i ++)
                    {
                        FriendItem FI = (FriendItem)m_Gird.Items[i];

                        FI.RefreshType(FriendInfoType.Del);
                    }
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NoFriend);
            }
        }

        public void OnAddFriendButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenPanel<AddFriendPanel>(UIPanelType.AddFriendPanel);
        }

        public void OnDelFriendOkButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if(m_Type == FriendInfoType.Del)
            {
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                {
                    List<string> DelFriends = new List<string>();

                    for(int i = 0; i < m_Gird.Items.Count; i ++)
                    {
                        FriendItem FI = (FriendItem)m_Gird.Items[i];

                        // Only rows whose delete toggle is on are collected, and nothing is sent
                        // when none are checked.
                        if(FI.m_DelToggle.isOn)
                        {
                            DelFriends.Add(FI.Data.Data.UDID);
                        }
                    }

                    if(DelFriends.Count > 0)
                    {
                        DelFriendCmd cmd = new DelFriendCmd();
                        cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                        cmd.FriendId = DelFriends;
                        // The server command goes out before the local list is changed.
                        NetworkManager.Instance.Send(cmd);

                        Singleton<UserDataManager>.Instance.UserInfoData.DelFriend(DelFriends);
                    }
                }
            }
        }

        public void OnDelCancelButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_Type == FriendInfoType.Del)
            {
                RefreshButton(FriendInfoType.Normal);
                for (int i = 0; i < m_Gird.Items.Count; i++)
                {
                    FriendItem FI = (FriendItem)m_Gird.Items[i];
                    FI.RefreshType(FriendInfoType.Normal);
                }
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
            // Clears the selection reference so a stale row is not collapsed on the next open.
            m_SelectItem = null;
        }
    }
}
