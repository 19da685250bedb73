/*
 * Lists ways to obtain an item. InitPanel fills the grid with one entry per gain level that
 * resolves to at least one level, then a store entry and a divination entry, and shows the panel.
 * Picking an entry closes this panel, opens the target, and also closes the panel recorded as the
 * opener.
 */
using System.Collections.Generic;
using Garvibex.Battle;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class QuickGainPanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;
        public RewardItemInfo m_ItemInfo;

        /// <summary>
        /// Which panel opened this one; CloseOpenPanel closes it only when it is PackagePanel or
        /// CharStorePanel.
        /// </summary>
        private UIPanelType m_OpenPanelType;

        //刷新UI
        public void InitPanel(int itemid , UIPanelType type)
        {
            // An unknown item id shows nothing and leaves the previous grid and opener in place.
            ItemData data = ItemDataManager.Instance.GetData(itemid);
            if (data != null)
            {
                m_OpenPanelType = type;
                m_ItemInfo.Init(data);
                // Both data and items are cleared so no entries from a previous item remain;
                // Validate is called once after all entries are added.
                m_Gird.ClearData(true);
                m_Gird.ClearItem();
                for (int i = 0; i < data.ItemGain.Count; i++)
                {
                    var item = new Level_QuickGainItemData(data.ItemGain[i],OnItemClick);
                    if (item.Level.Count > 0)
                    {
                        m_Gird.AddData(item);
                    }
                }
                m_Gird.AddData(new CallStore_QuickGainItemData(OnCallStoreItemClick));
                m_Gird.AddData(new Divination_QuickGainItemData(OnDivnationItemClick));

                m_Gird.Validate();
                ShowPanel(UIPanelType.QuickGainPanel, true, true);
            }
        }

        public void OnCallStoreItemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<GameUIManager>.Instance.OpenCallStorePanel(null);
            CloseOpenPanel();
        }

        public void OnDivnationItemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // This panel closes only when the divination panel actually opened, but the opener is
            // closed either way.
            if (Singleton<GameUIManager>.Instance.OpenDivinationPanel(null))
            {
                ClosePanel();
            }
            CloseOpenPanel();
        }

        public void OnItemClick(List<int> level)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<GameUIManager>.Instance.StartLevel(level);
            CloseOpenPanel();
        }

        private void CloseOpenPanel()
        {
            if (m_OpenPanelType == UIPanelType.PackagePanel)
            {
                Singleton<GameUIManager>.Instance.ClosePanel<PackagePanel>(UIPanelType.PackagePanel);
            }
            else if (m_OpenPanelType == UIPanelType.CharStorePanel)
            {
                Singleton<GameUIManager>.Instance.ClosePanel<CharStorePanel>(UIPanelType.CharStorePanel);
            }
        }
        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            m_OpenPanelType = UIPanelType.None;
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            base.DoSomethingAfterCloseAnim();
            
        }
    }

}
