/*
 * Shows one friend found by a search as a plain MonoBehaviour rather than a drag-grid item.
 * InitItem stores the FriendInfo, and Refresh draws the portrait, name, progress and star count.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class SearchFriendItem : MonoBehaviour
    {
        public Image m_FriendIcon;
        public Text m_FriendName;
        public Text m_FriendProgress;

        public Text m_StarCount;

        private FriendInfo m_Data;

        public FriendInfo Data { get { return m_Data; } }

        public void InitItem(FriendInfo data)
        {
            m_Data = data;
            Refresh();
        }

        public void Refresh()
        {
            // With no data bound, the widgets keep what they showed. A social portrait takes
            // priority over the IconIndex portrait.
            if (m_Data != null)
            {
                if (Data.SocialPortrait != null)
                {
                    m_FriendIcon.sprite = Data.SocialPortrait;
                }
                else
                {
                    m_FriendIcon.sprite = SpriteUtility.GetPortrait(Data.IconIndex);
                }
                m_FriendName.text = m_Data.Name;
                m_FriendProgress.text = m_Data.Progress.ToString();
                m_StarCount.text = m_Data.TotalStar.ToString();
            }
        }
    }
}
