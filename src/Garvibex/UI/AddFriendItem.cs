/*
 * A list row in the add-friend panel that shows one recommended player's portrait, name, progress
 * and star count, plus either a checkbox or a "request sent" image. Its state lives in an
 * AddFriendItemData, which the grid hands in through InitItem; SendRequest and SetSelect change
 * the row when the panel sends or selects in bulk.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;
using Garvibex;
namespace Garvibex.UI
{
    public class AddFriendItem : DragItem
    {
        public Image m_FriendIcon;
        public Text m_FriendName;
        public Text m_FriendProgress;
        public Text m_StarCount;
        public Image m_HadAddImage;
        public Toggle m_CheckBox;
        private AddFriendItemData m_Data;
        public FriendInfo Data { get { return m_Data.Data; } }
        public override void ClearData()
        {
            m_Data = null;
        }
        /// <summary>
        /// 初始化列表元素
        /// </summary>
        /// <param name="data"></param>
        public override void InitItem(IDragItemData data)
        {
            // A redraw happens only when a different data object is passed, so re-binding the same
            // row data leaves the checkbox and labels untouched.
            AddFriendItemData itemdata = (AddFriendItemData)data;
            if (itemdata != m_Data)
            {
                m_Data = itemdata;
                Refresh();
            }
        }

        /// <summary>
        /// 刷新显示
        /// </summary>
        public override void Refresh()
        {
            if (m_Data != null)
            {
                // A social portrait sprite wins if the friend has one; otherwise the built-in
                // portrait at IconIndex is shown.
                if (Data.SocialPortrait != null)
                {
                    m_FriendIcon.sprite = Data.SocialPortrait;
                }
                else
                {
                    m_FriendIcon.sprite = SpriteUtility.GetPortrait(Data.IconIndex);
                }
                m_FriendName.text = m_Data.Data.Name;
                m_FriendProgress.text = m_Data.Data.Progress.ToString();
                m_StarCount.text = m_Data.Data.TotalStar.ToString();
                RefreshButton();
            }
        }
        /// <summary>
        /// The panel builds the data with OnItemCheckToggle as its callback, so this leads the
        /// panel to recompute its select-all label.
        /// </summary>
        public void OnClick()
        {
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }

        /// <summary>
        /// Marks the row as sent in its shared data object, so the state survives the grid
        /// recycling or re-binding this row.
        /// </summary>
        public void SendRequest()
        {
            m_Data.HadSendEnergy = true;
            RefreshButton();
        }
        /// <summary>
        /// Exactly one of the two is visible: the "had add" image once a request is sent, the
        /// checkbox before.
        /// </summary>
        private void RefreshButton()
        {
            m_HadAddImage.enabled = m_Data.HadSendEnergy;
            m_CheckBox.gameObject.SetActive(!m_Data.HadSendEnergy);
        }

        /// <summary>
        /// Rows that already sent a request keep their checkbox as it is, so select-all only
        /// affects rows that can still be sent to.
        /// </summary>
        public void SetSelect(bool select)
        {
            if (m_Data != null && !m_Data.HadSendEnergy)
            {
                m_CheckBox.isOn = select;
            }
        }
    }
}
