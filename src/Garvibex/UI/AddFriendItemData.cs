/*
 * Row data for the add-friend list: a FriendInfo, a flag saying whether a request was already
 * sent, and a callback run when the row is clicked.
 */
using UnityEngine;
using PelviRio.UI;
using PelviRio;
namespace Garvibex.UI
{
    public class AddFriendItemData : IDragItemData
    {
        private FriendInfo m_Data;
        private bool m_HadSendRequest;
        private Callback<FriendInfo> m_Callback;
        public FriendInfo Data { get { return m_Data; } }

        public AddFriendItemData(FriendInfo data, bool hadsend, Callback<FriendInfo> callback)
        {
            m_Data = data;
            m_HadSendRequest = hadsend;
            m_Callback = callback;
        }
        /// <summary>
        /// Reads and writes the same flag given as hadsend in the constructor; the row UI uses it
        /// to pick between checkbox and sent image.
        /// </summary>
        public bool HadSendEnergy { get { return m_HadSendRequest; } set { m_HadSendRequest = value; } }

        /// <summary>
        /// A null callback makes a click do nothing.
        /// </summary>
        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        }
    }
}
