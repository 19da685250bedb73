/*
 * Displays one friend with a checkbox in the request panel's drag grid. FriendRequestItemData
 * wraps a FriendInfo, the grid binds it through InitItem, and the panel reads m_CheckBox and Data
 * when sending.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class FriendRequestItem : DragItem
    {
        public Image m_FriendIcon;
        public Text m_FriendName;

        public Toggle m_CheckBox;

        private FriendRequestItemData m_Data;

        public FriendInfo Data { get { return m_Data.Data; } }

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            FriendRequestItemData d = (FriendRequestItemData)data;
            // Refreshes only when a different data object is bound. ClearData sets m_Data to null,
            // so the next bind redraws.
            if (d != m_Data)
            {
                m_Data = d;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // A social portrait takes priority over the built-in portrait chosen by IconIndex.
                if (m_Data.Data.SocialPortrait != null)
                {
                    m_FriendIcon.sprite = m_Data.Data.SocialPortrait;
                }
                else
                {
                    m_FriendIcon.sprite = SpriteUtility.GetPortrait(m_Data.Data.IconIndex);
                }

                m_FriendName.text = m_Data.Data.Name;
            }
        }

        public void OnClick(bool value)
        {
            if (m_Data != null)
            {

            }
        }

        public void SetSelect(bool select)
        {
            // An unbound item leaves its checkbox as it is.
            if (m_Data != null)
            {
                m_CheckBox.isOn = select;
            }
        }
    }

    public class FriendRequestItemData : IDragItemData
    {
        private FriendInfo m_Data;

        public FriendRequestItemData(FriendInfo data)
        {
            m_Data = data;
        }

        public FriendInfo Data { get { return m_Data; } }
    }
}
