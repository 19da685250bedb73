/*
 * Pairs a drawn item with the piece data that AddItem returned for it, if any, for the result
 * panels to show.
 */
using UnityEngine;

namespace Garvibex.UI
{
    public class CallStoreItemData
    {
        public UserItemData m_ItemData;
        public UserItemData m_PieceData;
        public CallStoreItemData(UserItemData ItemData, UserItemData PieceData)
        {
            m_ItemData = ItemData;
            m_PieceData = PieceData;
        }
    }
}
