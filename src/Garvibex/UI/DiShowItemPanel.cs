/*
 * Shows one draw result in a package slot, using the piece data in place of the item when it is
 * present. Clicking the slot opens the item info view.
 */
using UnityEngine;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class DiShowItemPanel : UIPanelBase
    {
        public PackageItem m_Item;

        public void ShowItem(CallStoreItemData data)
        {
            if(data.m_PieceData != null)
            {
                m_Item.InitItem(new PackageItemData(data.m_PieceData, OnClickItem, -1));
            }
            else
            {
                m_Item.InitItem(new PackageItemData(data.m_ItemData, OnClickItem, -1));
            }
        }

        private void OnClickItem(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }
    }
}
