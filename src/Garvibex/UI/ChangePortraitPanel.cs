/*
 * Builds and drives the portrait picker. ChangePortraitPanel fills a grid with PortaritItemData
 * entries: one per usable portrait index, plus one for the social head image. Each PortaritItem
 * shows its entry's sprite and passes clicks back through the entry's callback to OnPortraitClick.
 * That handler treats index -1 as the social head, stores the choice in the user data, writes it
 * to file, refreshes the SettingPanel and notifies the server. Two flags guard Init, so the grid
 * is built once and the social portrait is appended at most once.
 */
using UnityEngine;

using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// Grid cell for one portrait; it keeps only a reference to its data and lets that data react
    /// to clicks.
    /// </summary>
    public class PortaritItem : PelviRio.UI.DragItem
    {
        public UnityEngine.UI.Image m_FriendIcon;

        private PortaritItemData m_Data;

        public PortaritItem()
        {
        }

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(PelviRio.UI.IDragItemData data)
        {
            // The cast throws if the grid hands in any other IDragItemData type.
            PortaritItemData newData = (PortaritItemData)data;

            // The reference comparison skips redrawing when the grid rebinds the cell to the same
            // data object.
            if (newData != m_Data)
            {
                m_Data = newData;

                Refresh();
            }
        }

        public override void Refresh()
        {
            if(m_Data != null)
            {
                m_FriendIcon.sprite = m_Data.Portrait;
            }
        }

        public void OnClick()
        {
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }
    }

    /// <summary>
    /// One selectable portrait; an index of -1 marks the social head entry, which OnPortraitClick
    /// checks for.
    /// </summary>
    public class PortaritItemData : PelviRio.UI.IDragItemData
    {
        private int m_IconIndex;
        private Sprite m_Portrait;

        private PelviRio.Callback<int> m_Callback;

        public PortaritItemData(int IconIndex,PelviRio.Callback<int> callback)
        {
            m_IconIndex = IconIndex;
            // The sprite is looked up once here, not on every cell refresh.
            m_Portrait = SpriteUtility.GetPortrait(IconIndex);
            m_Callback = callback;
        }

        public PortaritItemData(Sprite SocialHead, PelviRio.Callback<int> callback)
        {
            // -1 is the marker OnPortraitClick uses to take the social head branch.
            m_IconIndex = -1;
            m_Portrait = SocialHead;
            m_Callback = callback;
        }
        
        public Sprite Portrait
        {
            get
            {
                return m_Portrait;
            }
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_IconIndex);
            }
        }
    }

    public class ChangePortraitPanel : UIPanelBase
    {
        public PelviRio.UI.UGUI_Gird m_Gird;
        public SettingPanel m_Manager;

        /// <summary>
        /// Set after the first full build so later calls to Init do not rebuild the list.
        /// </summary>
        private bool m_HadInit;
        /// <summary>
        /// Keeps the social head entry from being appended again each time the panel opens.
        /// </summary>
        private bool m_HadAddSocialPortrait;

        public ChangePortraitPanel()
        {
        }

        public void Init()
        {
            if (!m_HadInit)
            {
                var list = GameConfigDataManager.Instance.GetCanUsePortrait();

                m_Gird.ClearData();

                for (int i = 0; i < list.Count; ++i)
                {
                    m_Gird.AddData(new PortaritItemData(list[i], OnPortraitClick));
                }

                // Validate follows every batch of AddData, both here and in the social-head branch
                // below.
                m_Gird.Validate();

                m_HadInit = true;
            }

            //init 后用户有可能更换了社交头像所以需要加入头像
            if(!m_HadAddSocialPortrait && UserDataManager.Instance.UserInfoData.SocialHead != null)
            {
                m_HadAddSocialPortrait = true;
                m_Gird.AddData(new PortaritItemData(UserDataManager.Instance.UserInfoData.SocialHead, OnPortraitClick));
                m_Gird.Validate();
            }
        }

        public void OnPortraitClick(int iconindex)
        {
            // Picking the social head leaves the stored IconIndex untouched and only sets
            // HadUseSocialHead, so the command below still carries the last chosen icon index.
            if(iconindex == -1)
            {
                //选择的社交头像
                UserDataManager.Instance.UserInfoData.HadUseSocialHead = true;

                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

                EventSystem.Instance.FireRefreshPortraitEvent(this, null);

                m_Manager.RefreshPortrait();

                //rpc通知他人 并存数据库
                ChangePortraitCmd cmd = new ChangePortraitCmd();
                cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                cmd.IconIndex = UserDataManager.Instance.UserInfoData.IconIndex;
                // 1 tells the server that the social head and its url are in use; the
                // numbered-icon branch sends 0 and no url.
                cmd.IsUseSocialHead = 1;
                cmd.SocialHeadUrl = UserDataManager.Instance.UserInfoData.SocialHeadUrl;
                NetworkManager.Instance.Send(cmd);

                EventSystem.Instance.FireRefreshPortraitEvent(this, null);
            }
            else if (iconindex != UserDataManager.Instance.UserInfoData.IconIndex)
            {
                UserDataManager.Instance.UserInfoData.IconIndex = iconindex;
                // Choosing a numbered icon clears the social head flag set by the -1 branch.
                UserDataManager.Instance.UserInfoData.HadUseSocialHead = false;

                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

                m_Manager.RefreshPortrait();

                //rpc通知他人 并存数据库
                ChangePortraitCmd cmd = new ChangePortraitCmd();
                cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                cmd.IconIndex = UserDataManager.Instance.UserInfoData.IconIndex;
                cmd.IsUseSocialHead = 0;
                NetworkManager.Instance.Send(cmd);

                EventSystem.Instance.FireRefreshPortraitEvent(this, null);
            }

            // Reached in every case, including a click on the icon already in use, which saves and
            // sends nothing.
            ClosePanel();
        }
    }
}
