/*
 * Lets the player pick friends and send them one request notice, either for energy or to unlock
 * the level in UserLevelData.TryUnLockLevel. InitPanel records the notice type, asks UserInfoData
 * for the matching friend list and fills the grid. OnSendButtonClick reads each row's checkbox,
 * records every request locally, sends one message to all picked friends and then reruns InitPanel
 * with the stored type. The select-all button flips one shared flag and pushes it to every row.
 */
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class FriendRequestPanel : UIPanelBase
    {
        public Text m_Title;
        public UGUI_Gird m_Gird;
        public Toggle m_ButtonToggle;

        public GameObject m_HadFriend;
        public GameObject m_NoFriend;

        private NoticeType m_PanelType;
        private bool m_Select = true;

        public void InitPanel(NoticeType type)
        {
            List<FriendInfo> RequestList = new List<FriendInfo>();
            // Stored so the send button later knows which request to record and which NoticeArg to
            // send.
            m_PanelType = type;

            if (type == NoticeType.RequestEnergyNotice)
            {
                // Each supported type sets a fixed title and its own friend source. Any other type
                // leaves the list empty, which shows the no-friend view.
                m_Title.text = "索要体力";
                RequestList = Singleton<UserDataManager>.Instance.UserInfoData.GetAskEnergyFriends();
            }
            else if (type == NoticeType.RequestUnLockNotice)
            {
                m_Title.text = "请求解锁";
                RequestList = Singleton<UserDataManager>.Instance.UserInfoData.GetRequestUnLockFriends(Singleton<UserDataManager>.Instance.UserLevelData.TryUnLockLevel);
            }

            bool isHadFriend = RequestList.Count > 0;
            m_HadFriend.SetActive(isHadFriend);
            m_NoFriend.SetActive(!isHadFriend);

            if (isHadFriend)
            {
                // Every rebuild resets the select-all flag to true, so the next select-all press
                // unchecks all rows.
                m_Select = true;
                m_Gird.ClearData(true);
                for (int i = 0; i < RequestList.Count; i++)
                {
                    m_Gird.AddData(new FriendRequestItemData(RequestList[i]));
                }

                m_Gird.Validate();
            }
            else
                m_Gird.ClearItem();
        }

        public void OnCheckALLButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Each press flips the flag and writes it to every row and to the header toggle.
            m_Select = !m_Select;
            for(int i = 0; i < m_Gird.Items.Count; i ++)
            {
                FriendRequestItem FI = (FriendRequestItem)m_Gird.Items[i];
                FI.SetSelect(m_Select);
            }
            m_ButtonToggle.isOn = m_Select;
        }

        public void OnSendButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Nothing is sent or recorded until the player has a UDID.
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                List<string> SendFriends = new List<string>();
                for (int i = 0; i < m_Gird.Items.Count; i++)
                {
                    FriendRequestItem FI = (FriendRequestItem)m_Gird.Items[i];
                    if (FI.m_CheckBox.isOn)
                    {
                        SendFriends.Add(FI.Data.UDID);

                        // The local record is written for each checked friend before the shared
                        // message is built.
                        if(m_PanelType == NoticeType.RequestEnergyNotice)
                        {
                            Singleton<UserDataManager>.Instance.UserInfoData.SendAskEnergyRequest(FI.Data.UDID);
                        }
                        else if(m_PanelType == NoticeType.RequestUnLockNotice)
                        {
                            Singleton<UserDataManager>.Instance.UserInfoData.SendRequestUnLock(FI.Data.UDID, Singleton<UserDataManager>.Instance.UserLevelData.TryUnLockLevel);
                        }
                    }
                }

                if (SendFriends.Count > 0)
                {
                    SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                    cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    cmd.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                    cmd.IconIndex = Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                    cmd.NoticeType = m_PanelType.ToString();
                    // Energy notices carry 3, the same value FriendItem sends for a single
                    // request. Unlock notices carry the level being unlocked.
                    if(m_PanelType == NoticeType.RequestEnergyNotice)
                    {
                        cmd.NoticeArg = 3;
                    }
                    else
                    {
                        cmd.NoticeArg = Singleton<UserDataManager>.Instance.UserLevelData.TryUnLockLevel;
                    }
                    cmd.SendFriends = SendFriends;
                    NetworkManager.Instance.Send(cmd);

                    if(m_PanelType == NoticeType.RequestEnergyNotice)
                    {
                        // The daily task count rises once per send, however many friends were
                        // picked.
                        Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.RequestEnergy, false);
                    }
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);

                    // The list is rebuilt from the updated user data after saving.
                    InitPanel(m_PanelType);
                }
            }
            
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }

        public void OnAddFriendButtonClick()
        {
            // Closes this panel before opening the add-friend panel.
            OnExitButtonClick();
            Singleton<GameUIManager>.Instance.OpenPanel<AddFriendPanel>(UIPanelType.AddFriendPanel);
        }
    }
}
