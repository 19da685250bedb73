/*
 * Runs a two-tab add-friend window: one tab lists recommended players in a grid with per-row
 * checkboxes and a select-all toggle, the other searches one player by UDID. m_SelectType picks
 * the tab; switching animates a button, and the tab's content is rebuilt only when that tween
 * finishes. Two EventSystem events feed data in: a new recommendation list rebuilds the grid, and
 * a search reply fills m_SearchUser. Sending builds a SendFriendsMessageCmd from the player's own
 * UDID, name and icon plus the target UDIDs, and marks those UDIDs as requested in user data so
 * later refreshes show them as sent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using PelviRio;
using System;
using PelviRio.UI;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Garvibex.UI
{
    public class AddFriendPanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;
        public GameObject m_RecommendObj;
        public GameObject m_InputObj;
        public GameObject m_LoadingObj;

        public SearchFriendItem m_SearchUserObj;

        public RectTransform m_InputUDIDButton;//输入角色udid的界面
        public RectTransform m_InputButtonOnPos;//切换按钮被选中时的position

        public Image m_InputArrow;
        public Image m_RecommendArrow;

        public InputField m_InputUDID;
        public Text m_MyUDID;
        public RewardItemText m_ReCommendText;
        public RewardItemText m_InputText;

        public Text m_SelectAllText;
        /// <summary>
        /// Captured in Start before any tween runs; switching back to the recommend tab moves the
        /// button here.
        /// </summary>
        private Vector3 m_InputButtonOffPos;
        private FriendInfo m_SearchUser;
        public List<RewardItemSprite> m_ReCommendSprite = new List<RewardItemSprite>();
        public List<RewardItemSprite> m_InputSprite = new List<RewardItemSprite>();
        /// <summary>
        /// UDIDs collected by the most recent bulk send; IsFriendMax counts them on top of current
        /// friends.
        /// </summary>
        private List<string> m_TrySendUDID = new List<string>();
        private AddFriendSelectType m_SelectType = AddFriendSelectType.Recommend;
        private float m_MoveTime = 0.2f;
        private bool m_Select = false;
        /// <summary>
        /// True while select-all pushes states into rows, so OnItemCheckToggle does not rewrite the
        /// label for each row in between.
        /// </summary>
        private bool m_InSelectAlling;
        void Start()
        {
            RegistEvent();
            m_InputButtonOffPos = m_InputUDIDButton.localPosition;
        }
        void OnDestroy()
        {
            UnRegistEvent();
        }

        void RegistEvent()
        {
            EventSystem.Instance.RefreshRecommendFriendHandler += RefreshRecommend;
            EventSystem.Instance.ReturnSearchInfoHandler += ReturnSearchInfo;
        }
        void UnRegistEvent()
        {
            // Unsubscribes only while the event system instance still exists.
            if (EventSystem.Instance)
            {
                EventSystem.Instance.RefreshRecommendFriendHandler -= RefreshRecommend;
                EventSystem.Instance.ReturnSearchInfoHandler -= ReturnSearchInfo;
            }
        }

        /// <summary>
        /// Asks user data for a fresh recommendation list once the panel has closed.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            UserDataManager.Instance.UserInfoData.RefreshRecommendFriends();
        }
        /// <summary>
        /// Events that arrive while the search tab is open are ignored; the grid is rebuilt when
        /// the player switches back and ChangeEnd calls RefreshInfo.
        /// </summary>
        void RefreshRecommend(object obj, EventArgs arg)
        {
            if (m_SelectType == AddFriendSelectType.Recommend)
            {
                RefreshInfo();
            }
        }
        /// <summary>
        /// A successful reply is shown only if no request to that UDID was sent yet; an already
        /// requested player or a failed lookup hides the result row and shows a message instead.
        /// </summary>
        void ReturnSearchInfo(object obj, ReturnSearchInfoArg arg)
        {
            if (arg.Success)
            {
                m_SearchUser = arg.Info;
                bool bSend = UserDataManager.Instance.UserInfoData.IsRequestAddSend(m_SearchUser.UDID);
                if (!bSend)
                {
                    m_SearchUserObj.gameObject.SetActive(true);
                    m_SearchUserObj.InitItem(m_SearchUser);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.HadSendAddFriendRequest);
                    m_SearchUserObj.gameObject.SetActive(false);
                }
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.UnknowUDID);
                m_SearchUserObj.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clears any earlier search result and the select-all state before rebuilding, so a
        /// reopened panel starts unselected.
        /// </summary>
        public override void InitPanelWithOutArg()
        {
            m_SearchUser = null;
            RefreshInfo();
            m_Select = false;
            RefreshAllItemSelect();
            RefreshSelectAllText();
            ShowPanel(UIPanelType.AddFriendPanel, true, true);
        }

        void RefreshInfo()
        {
            // Recommend tab: asks for recommendations, then rebuilds the grid from whatever list
            // user data holds now; a later RefreshRecommendFriendHandler event rebuilds it again.
            if (m_SelectType == AddFriendSelectType.Recommend)
            {
                UserDataManager.Instance.UserInfoData.TryGetRecommendFriends();
                m_RecommendObj.SetActive(true);
                m_InputObj.SetActive(false);
                List<FriendInfo> infos = UserDataManager.Instance.UserInfoData.GetReCommendFriends();
                m_Gird.ClearData(true);
                if(infos.Count > 0)
                {
                    m_LoadingObj.SetActive(false);
                    for (int i = 0;i< infos.Count;++i)
                    {
                        bool bSend = UserDataManager.Instance.UserInfoData.IsRequestAddSend(infos[i].UDID);
                        // Each row gets its sent flag from user data, so players already requested
                        // show the sent image instead of a checkbox.
                        m_Gird.AddData(new AddFriendItemData(infos[i], bSend, OnItemCheckToggle));    
                    }
                }
                else
                {
                    // With no recommendations, an offline device gets a message, while an online
                    // one shows the loading object until the list arrives.
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        GameUIManager.Instance.ShowMessage(StringType.NoRecommendFriend);
                    }
                    else
                    {
                        m_LoadingObj.SetActive(true);
                    }
                }
                m_Gird.Validate();
                
            }
            else if(m_SelectType == AddFriendSelectType.InputUDID)
            {
                m_RecommendObj.SetActive(false);
                m_InputObj.SetActive(true);
                m_MyUDID.text = string.Format(GameUtility.GetString(StringType.AddFriend_MyUDID), UserDataManager.Instance.UserInfoData.UDID);
                bool bSend = false;
                if(m_SearchUser != null)
                {
                    bSend = UserDataManager.Instance.UserInfoData.IsRequestAddSend(m_SearchUser.UDID);
                }
                // The search row appears only for a found player who has not been sent a request
                // yet.
                if (m_SearchUser != null && !bSend)
                {
                    m_SearchUserObj.gameObject.SetActive(true);
                    m_SearchUserObj.InitItem(m_SearchUser);
                }
                else
                {
                    m_SearchUserObj.gameObject.SetActive(false);
                }
            }
            // Runs on both tabs so the tab highlight matches m_SelectType.
            RefreshBar();
            
        }
        /// <summary>
        /// Sends a request to the single searched player, then clears the search result and
        /// rebuilds the tab, which hides the row.
        /// </summary>
        public void OnSendSearchRequestClick()
        {
            if(m_SearchUser != null)
            {
                // Stops before sending once current friends plus the UDIDs in m_TrySendUDID reach
                // the limit.
                if (IsFriendMax()) { GameUIManager.Instance.ShowMessage(StringType.FriendMax); return; }
                List<string> singlelist = new List<string>();
                singlelist.Add(m_SearchUser.UDID);
                SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                cmd.Name = UserDataManager.Instance.UserInfoData.Name;
                cmd.IconIndex = UserDataManager.Instance.UserInfoData.IconIndex;
                cmd.NoticeType = NoticeType.AddFriendNotice.ToString();
                cmd.SendFriends = singlelist;
                NetworkManager.Instance.Send(cmd);
                GameUIManager.Instance.ShowMessage(StringType.RequestHadSend);
                // Records the UDID locally so later searches for the same player report the
                // request as already sent.
                UserDataManager.Instance.UserInfoData.SendAddRequest(m_SearchUser.UDID);
                m_SearchUser = null;
                m_SearchUserObj.gameObject.SetActive(false);
                RefreshInfo();
            }
        }
        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            ClosePanel();
        }
        /// <summary>
        /// Both contents are hidden at once and the tab bar updates at once, but the new tab's
        /// content appears only after the m_MoveTime (0.2 s) tween ends and ChangeEnd runs.
        /// </summary>
        public void OnChangeShowType()
        {
            AudioManager.Instance.PlayButtonClick();
            m_InputObj.SetActive(false);
            m_RecommendObj.SetActive(false);
            if (m_SelectType == AddFriendSelectType.Recommend)
            {
                m_SelectType = AddFriendSelectType.InputUDID;
                m_InputUDIDButton.DOLocalMove(m_InputButtonOnPos.localPosition, m_MoveTime).OnComplete(ChangeEnd);
                
            }
            else if (m_SelectType == AddFriendSelectType.InputUDID)
            {
                m_SelectType = AddFriendSelectType.Recommend;
                m_InputUDIDButton.DOLocalMove(m_InputButtonOffPos, m_MoveTime).OnComplete(ChangeEnd);
            }
            RefreshBar();
        }

        /// <summary>
        /// The label shows "unselect all" only when every row's checkbox is on. With no rows the
        /// loop finds nothing unchecked, so the label switches to the unselect-all text.
        /// </summary>
        public void OnItemCheckToggle(FriendInfo info)
        {
            if (!m_InSelectAlling)
            {
                bool bSelect = true;
                for (int i = 0; i < m_Gird.Items.Count; ++i)
                {
                    AddFriendItem item = (AddFriendItem)m_Gird.Items[i];
                    if (!item.m_CheckBox.isOn)
                    {
                        bSelect = false;
                        break;
                    }
                }
                if (bSelect)
                {
                    m_Select = true;
                    m_SelectAllText.text = GameUtility.GetString(StringType.AddFriend_UnSelectAllText);
                }
                else
                {
                    m_Select = false;
                    m_SelectAllText.text = GameUtility.GetString(StringType.AddFriend_SelectAllText);
                }
            }
        }
        /// <summary>
        /// Flips the shared selection and pushes it into every row; the flag stops the row
        /// callbacks from rewriting the label partway through.
        /// </summary>
        public void OnCheckALLButtonClick()
        {
            m_InSelectAlling = true;
            AudioManager.Instance.PlayButtonClick();
            m_Select = !m_Select;
            RefreshAllItemSelect();
            RefreshSelectAllText();
            m_InSelectAlling = false;
        }
        void RefreshAllItemSelect()
        {
            for (int i = 0;i < m_Gird.Items.Count;++i)
            {
                AddFriendItem item = (AddFriendItem)m_Gird.Items[i];
                item.SetSelect(m_Select);
            }
        }
        void RefreshSelectAllText()
        {
            if (m_Select)
            {
                m_SelectAllText.text = GameUtility.GetString(StringType.AddFriend_UnSelectAllText);
            }
            else
            {
                m_SelectAllText.text = GameUtility.GetString(StringType.AddFriend_SelectAllText);
            }
        }
        /// <summary>
        /// Sends to every checked row not yet requested, stopping early when the friend limit is
        /// hit. Example: 48 friends with a limit of 50: the first checked row makes 48+1=49, so the
        /// loop goes on; the second makes 50, so it stops with the limit tip. Both are sent, and
        /// further checked rows are skipped.
        /// </summary>
        public void OnSendRequestButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            m_TrySendUDID = new List<string>();
            bool bShowTip = false;
            for (int i = 0; i < m_Gird.Items.Count; ++i)
            {
                AddFriendItem item = (AddFriendItem)m_Gird.Items[i];
                if (item.m_CheckBox.isOn && !UserDataManager.Instance.UserInfoData.IsRequestAddSend(item.Data.UDID))
                {
                    m_TrySendUDID.Add(item.Data.UDID);
                    // Rows are marked sent and recorded in user data before the network check
                    // below, so they show as sent even if no command goes out.
                    item.SendRequest();
                    UserDataManager.Instance.UserInfoData.SendAddRequest(item.Data.UDID);
                    if (IsFriendMax())
                    {
                        bShowTip = true;
                        break;
                    }
                }
            }
            if (m_TrySendUDID.Count > 0)
            {
                if (bShowTip)
                {
                    GameUIManager.Instance.ShowMessage(StringType.FriendMax);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.RequestHadSend);
                }
                // The command goes out only when the player has a UDID of their own to send as the
                // sender.
                if (UserDataManager.Instance.UserInfoData.HadUDID())
                {
                    SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                    cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                    cmd.Name = UserDataManager.Instance.UserInfoData.Name;
                    cmd.IconIndex = UserDataManager.Instance.UserInfoData.IconIndex;
                    cmd.NoticeType = NoticeType.AddFriendNotice.ToString();
                    cmd.SendFriends = m_TrySendUDID;
                    NetworkManager.Instance.Send(cmd);
                }
            }
        }

        /// <summary>
        /// The selected tab gets the CanReward look and the other gets InProgress; the reward
        /// visuals serve as the tab highlight.
        /// </summary>
        void RefreshBar()
        {
            UIRewardType recommendtype = UIRewardType.InProgress;
            UIRewardType inputType = UIRewardType.InProgress;
            if(m_SelectType == AddFriendSelectType.Recommend)
            {
                recommendtype = UIRewardType.CanReward;
            }
            else if(m_SelectType == AddFriendSelectType.InputUDID)
            {
                inputType = UIRewardType.CanReward;
            }
            GameUIManager.Instance.ChangeAllRewardUIType(m_ReCommendSprite, recommendtype);
            m_ReCommendText.SetRewardType(recommendtype, false);
            GameUIManager.Instance.ChangeAllRewardUIType(m_InputSprite, inputType);
            m_InputText.SetRewardType(inputType, false);   
        }
        void ChangeEnd()
        {          
            RefreshInfo();
        }
        
        /// <summary>
        /// Checks run in order: own UDID, empty input, already a friend; only otherwise is a lookup
        /// sent, and its reply arrives through ReturnSearchInfo. The input field is cleared in
        /// every case.
        /// </summary>
        public void OnSearchButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            // The input is cast to ObscuredString so it can be compared with the stored UDID.
            if ((ObscuredString)m_InputUDID.text == UserDataManager.Instance.UserInfoData.UDID)
            { GameUIManager.Instance.ShowMessage(StringType.AddSelfTip); }
            else if (string.IsNullOrEmpty(m_InputUDID.text)) { GameUIManager.Instance.ShowMessage(StringType.UnknowUDID); }
            else if (UserDataManager.Instance.UserInfoData.IsFriend(m_InputUDID.text)) { GameUIManager.Instance.ShowMessage(StringType.AddFriendTip); }
            else
            {
                FetchFriendInfoCmd cmd = new FetchFriendInfoCmd();
                cmd.UDID = m_InputUDID.text;
                NetworkManager.Instance.Send(cmd);
            }
            m_InputUDID.text = string.Empty;
        }

        /// <summary>
        /// 微信申请好友
        /// </summary>
        public void OnWebChatAddFriendButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NotHadUDID);
            }
        }

        /// <summary>
        /// 微信告诉好友我的UDID
        /// </summary>
        public void OnWebChatTellFriendMyUDIDButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                string description = string.Format(GameUtility.GetString(StringType.Share_WebChatShareUDID), UserDataManager.Instance.UserInfoData.UDID);
                string udid = UserDataManager.Instance.UserInfoData.UDID;
                string url = string.Empty;
                if (GameUtility.GetLanguageType() == LanguageType.English)
                {
                    url = string.Format("https://game-update.example:443/web/home.html?udid={0}", udid);
                }
                else
                {
                    url = string.Format("https://game-update.example:443/webtc/home.html?udid={0}", udid);
                }
                PlatFormManager.Instance.ShareContent(GameUtility.GetString(StringType.Share_AddFriendTitle),
                    description
                    , url, GetImageUrl());
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NotHadUDID);
            }
        }

        /// <summary>
        /// Example: 45 friends, 3 UDIDs in the current send, limit 48 gives 45+3 &gt;= 48, so the
        /// limit counts as reached.
        /// </summary>
        bool IsFriendMax()
        {
            return UserDataManager.Instance.UserInfoData.Friends.Count + m_TrySendUDID.Count 
                >= UserDataManager.Instance.UserInfoData.MaxFriendCount;
        }

        /// <summary>
        /// Fixed icon image used as the share thumbnail; it is served from the same host as the
        /// share link.
        /// </summary>
        string GetImageUrl()
        {
            string serverIp = "https://game-update.example:443/";
            string url = string.Format("{0}assets/Icon_Android144.jpg", serverIp);
            return url;
        }
    }
}
