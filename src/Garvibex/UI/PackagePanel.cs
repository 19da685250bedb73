/*
 * Runs the inventory screen. It gathers package and temporary items into m_Package, filters them
 * by the selected tab into a grid of PackageItem slots, and shows the PackageInfo popup above a
 * clicked slot. A slot click reaches ItemOnClick through the PackageItemData callback, which
 * highlights the slot and places the popup. The popup's button returns to OnInfoPanelButtonClick,
 * which uses the item, compounds it or opens a follow-up panel. RefreshPackage reloads m_Package,
 * while a tab switch only refilters it.
 */
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class PackagePanel : UIPanelBase, IToggleManager
    {
        public UGUI_Gird m_Gird;
        public Text m_ItemName;
        public Text m_ItemInfo;
        public ToggleManager m_ToggleManager;
        public PackageInfo m_PackageInfoPanel;
        public GameObject m_PieceButton;

        private PackageSelectType m_SelectType = PackageSelectType.All;
        private PackageItem m_SelectItem;
        private List<EquipItemData> m_Package = new List<EquipItemData>();

        #region base action

        /// <summary>
        /// The handler is attached in Start and removed in OnDestroy, so it stays attached while
        /// the panel is hidden; RefreshPackageEvent therefore checks visibility itself.
        /// </summary>
        private void Start()
        {
            RegistEvent();
        }

        private void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshPackageItemHandler += RefreshPackageEvent;
        }

        private void UnRegistEvent()
        {
            // The singleton may already be gone during teardown, so it is checked before
            // unsubscribing.
            if (Singleton<EventSystem>.Instance)
            {
                Singleton<EventSystem>.Instance.RefreshPackageItemHandler -= RefreshPackageEvent;
            }
        }

        private void RefreshPackageEvent(object obj, System.EventArgs arg)
        {
            if (m_IsPanelShow)
            {
                RefreshPackage();
            }
        }

        /// <summary>
        /// Each opening starts on the All tab. Toggles and the drag hook are set before the first
        /// refresh, and any leftover popup is closed.
        /// </summary>
        public override void InitPanelWithOutArg()
        {
            m_SelectType = PackageSelectType.All;
            m_ToggleManager.Init(this, (int)m_SelectType);
            m_Gird.SetOnDargCallBack(OnDragGird);
            RefreshPackage();
            CloseInfoPanel();
            ShowPanelDirect(UIPanelType.PackagePanel, false);
        }

        #endregion

        #region refresh

        private void RefreshPackage()
        {
            m_Package.Clear();
            // The list from GetALLItemInPackage replaces m_Package, and temporary items are
            // appended after it.
            m_Package = Singleton<UserDataManager>.Instance.UserPackageData.GetALLItemInPackage(true);
            m_Package.AddRange(Singleton<UserDataManager>.Instance.UserInfoData.GetTempItem());
            RefreshPackageShow();
        }

        private void RefreshPackageShow()
        {
            bool next = false;
            // During the GetHonghunPiece tutorial on the Piece tab, the item with EquipItemId
            // 95101 is moved to index 0. Sorting is then skipped, so the filtered order keeps it
            // in front.
            if (m_SelectType == PackageSelectType.Piece && Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.GetHonghunPiece)
            {
                #region 判断红魂装备有没有获取
                EquipItemData itemdata = m_Package.Find(s => s.EquipItemId == 95101);
                if (itemdata != null)
                {
                    m_Package.Remove(itemdata);
                    m_Package.Insert(0, itemdata);
                    next = true;
                }
                #endregion
            }

            // All shows everything. Item shows battle, energy, random and seed items. Weapon,
            // Equip and Piece each show one type. Compoundable pieces get the effect in both All
            // and Piece.
            m_Gird.ClearData(true);
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_SelectType == PackageSelectType.All)
                {
                    if (m_Package[i].ItemData.ItemType == ItemType.Piece && m_Package[i].ItemState == EquipState.CanCompound)
                    {
                        PackageItemData canCompoundItem = new PackageItemData(m_Package[i], ItemOnClick);
                        canCompoundItem.ShowCanCompoundEffect(true);
                        m_Gird.AddData(canCompoundItem);
                    }
                    else
                    {
                        m_Gird.AddData(new PackageItemData(m_Package[i], ItemOnClick));
                    }
                }
                else if (m_SelectType == PackageSelectType.Item)
                {
                    if (m_Package[i].ItemData.ItemType == ItemType.BattleItem || m_Package[i].ItemData.ItemType == ItemType.EnergyItem 
                        || m_Package[i].ItemData.ItemType == ItemType.RandomItem || m_Package[i].ItemData.ItemType == ItemType.Seed)
                    {
                        m_Gird.AddData(new PackageItemData(m_Package[i], ItemOnClick));
                    }
                }
                else if (m_SelectType == PackageSelectType.Weapon && m_Package[i].ItemData.ItemType == ItemType.Weapon)
                {
                    m_Gird.AddData(new PackageItemData(m_Package[i], ItemOnClick));
                }
                else if (m_SelectType == PackageSelectType.Equip && m_Package[i].ItemData.ItemType == ItemType.Equipment)
                {
                    m_Gird.AddData(new PackageItemData(m_Package[i], ItemOnClick));
                }
                else if (m_SelectType == PackageSelectType.Piece && m_Package[i].ItemData.ItemType == ItemType.Piece)
                {
                    PackageItemData tempdata = new PackageItemData(m_Package[i], ItemOnClick);
                    if (tempdata.Data.ItemState == EquipState.CanCompound)
                    {
                        tempdata.ShowCanCompoundEffect(true);
                    }
                    m_Gird.AddData(tempdata);
                }
            }
            if (!next)
            {
                m_Gird.SortData();
            }

            // hasitem is read before AddNullItemToGird adds filler slots, so fillers do not count;
            // clicking a filler only closes the popup.
            bool hasitem = m_Gird.DataCount > 0;

            GameUIManager.Instance.AddNullItemToGird(m_Gird, 20, OnNullItemClick);

            m_Gird.Validate();
            // With real items the first slot is highlighted; otherwise the old highlight is
            // cleared and m_SelectItem becomes null.
            if (hasitem)
            {
                SelectFirst();
            }
            else
            {
                UnSelectItem();
            }
        }

        private void OnNullItemClick(EquipItemData data)
        {
            CloseInfoPanel();
        }

        private void RefreshItemInfo(EquipItemData data)
        {
            m_PackageInfoPanel.InitInfo(data, OnInfoPanelButtonClick);
        }

        /// <summary>
        /// The popup closes first in every case. Random items ask for confirmation and pass their
        /// ItemData to OnRandomItemOkClick. Energy items are used at once; only if UseItem succeeds
        /// is energy added, the package saved, the grid rebuilt and the use reported. Compoundable
        /// pieces open a confirmation built from NeedCash, NeedCount and both item names, carrying
        /// the piece Id. Collectable pieces open quick gain, and upgradable seeds open the seed
        /// level-up panel.
        /// </summary>
        private void OnInfoPanelButtonClick(EquipItemData data)
        {
            m_PackageInfoPanel.ClosePanelDirect(true);
            if (data.ItemData.ItemType == ItemType.RandomItem)
            {
                string m_AskString = string.Format(GameUtility.GetString(StringType.UseItem_RandomBoxAskString), data.ItemData.ItemName);
                GameUIManager.Instance.OpenConBox(m_AskString, OnRandomItemOkClick, data.ItemData);
            }
            else if (data.ItemData.ItemType == ItemType.EnergyItem)
            {
                if (Singleton<UserDataManager>.Instance.UserPackageData.UseItem(data.ItemData.Id))
                {
                    Singleton<UserDataManager>.Instance.AddEnergy(data.ItemData.GetEnergyItemValue());

                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                    RefreshPackage();

                    Singleton<GameAnalysisManager>.Instance.SendUseEnergyItemEvent(data.ItemData.Id);
                }
            }
            else if (data.ItemData.ItemType == ItemType.Piece && data.ItemState == EquipState.CanCompound)
            {
                PieceData pd = data.ItemData.GetPieceData();
                ItemData compounditem = ItemDataManager.Instance.GetSafeData(pd.CompoundItemId);
                string itemstring = string.Format(GameUtility.GetString(StringType.CompoundPiece_ItemAskString), pd.NeedCash, pd.NeedCount, data.ItemData.ItemName, compounditem.ItemName);
                GameUIManager.Instance.OpenConBox(itemstring, new Callback<object>(OnCompoundOkClick), data.ItemData.Id);
            }
            else if (data.ItemData.ItemType == ItemType.Piece && data.ItemState == EquipState.CanCollect)
            {
                GameUIManager.Instance.OpenQuickGainPanel(data.EquipItemId, UIPanelType.PackagePanel);
            }
            else if (data.ItemData.ItemType == ItemType.Seed && data.ItemData.GetSeedData().CompoundItemId != 0)
            {
                GameUIManager.Instance.OpenSeedLvUpPanel(data, OnSeedLvUpOk);
            }
        }

        #endregion

        #region toggle event

        /// <summary>
        /// index is cast straight to PackageSelectType, so toggle indices must match the enum.
        /// Clicking the current tab is ignored; otherwise the popup closes and the grid is
        /// refiltered without reloading.
        /// </summary>
        public void ToggleClick(int index)
        {
            PackageSelectType type = (PackageSelectType)index;
            if (m_SelectType != type)
            {
                CloseInfoPanel();
                m_SelectType = type;
                RefreshPackageShow();
            }
        }

        #endregion

        #region equip item event

        private void ItemOnClick(EquipItemData data)
        {
            ShowSelectItem(data);
        }

        /// <summary>
        /// Compounding needs a Piece id, cash of at least NeedCash and a NeedCash above zero; a
        /// NeedCash of zero also leads to the cash panel. If CompoundPiece fails, nothing happens
        /// and the box stays open. On success cash is deducted, and a new Character, Weapon or
        /// Equipment marked IsNewNotice opens the new-item panel; other results show a message. The
        /// package is then saved, the box closed and the event reported. An unknown or non-piece id
        /// just closes the box.
        /// </summary>
        private void OnCompoundOkClick(object pieceid)
        {
            ItemData id = ItemDataManager.Instance.GetData((int)pieceid);
            if (id != null && id.ItemType == ItemType.Piece)
            {
                PieceData pdata = id.GetPieceData();
                if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash >= pdata.NeedCash && pdata.NeedCash > 0)
                {
                    if (Singleton<UserDataManager>.Instance.UserPackageData.CompoundPiece(id))
                    {
                        Singleton<UserDataManager>.Instance.AddCash(-pdata.NeedCash);

                        ItemData idata = ItemDataManager.Instance.GetData(pdata.CompoundItemId);
                        if (idata.IsNewNotice
                            && (idata.ItemType == ItemType.Character || idata.ItemType == ItemType.Weapon || idata.ItemType == ItemType.Equipment))
                        {
                            GameUIManager.Instance.OpenNewChar(idata, null);
                        }
                        else
                        {
                            GameUIManager.Instance.ShowMessage(StringType.CompoundPiece_Success);
                        }

                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                        GameUIManager.Instance.CloseConBox();

                        Singleton<GameAnalysisManager>.Instance.SendCompoundItemEvent(idata.Id, pdata.NeedCash);
                    }
                }
                else
                {
                    GameUIManager.Instance.OpenCashNotEnoughPanel(OpenConxBoxType.CompoundItem);
                }
            }
            else
            {
                GameUIManager.Instance.CloseConBox();
            }
        }

        /// <summary>
        /// The reward is picked first; it is added and shown only if it exists and UseItem consumes
        /// the box. Any failure shows an error message, and the box closes either way.
        /// </summary>
        private void OnRandomItemOkClick(object randomItemdata)
        {
            ItemData data = ((ItemData)randomItemdata);
            UserItemData rItem = data.GetRandomItem();
            if (data != null && rItem != null && Singleton<UserDataManager>.Instance.UserPackageData.UseItem(data.Id))
            {
                Singleton<UserDataManager>.Instance.AddItem(rItem);
                GameUIManager.Instance.OpenGetRewardPanel(rItem, false);
            }
            else
            {
                GameUIManager.Instance.ShowMessage("get item error.");
            }
            GameUIManager.Instance.CloseConBox();
        }

        private void OnSeedLvUpOk()
        {

        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }

        #endregion

        #region select item

        /// <summary>
        /// Finds the first slot whose wrapped EquipItemData is == to data, then highlights it and
        /// opens the popup there; with no match nothing changes.
        /// </summary>
        private void ShowSelectItem(EquipItemData data)
        {
            for (int i = 0; i < m_Gird.Items.Count; i++)
            {
                PackageItem tempitem = (PackageItem)m_Gird.Items[i];
                if (tempitem.Data.Data == data)
                {
                    SelectNewItem(tempitem);

                    RefreshPackageInfo(data, tempitem.transform.localPosition);
                    break;
                }
            }
        }

        /// <summary>
        /// Places the popup over the slot: slot position plus grid content offset, raised by the
        /// popup's half height plus a fixed slot half height of 62. The edges are then kept within
        /// 320 of centre. For x 250 and half width 150 the right edge is 400, so differx is 80. The
        /// popup moves to 170 and the arrow to +80, which stays over the slot at 250.
        /// </summary>
        private void RefreshPackageInfo(EquipItemData data, Vector3 itempos)
        {
            Vector3 selfhalfsize = m_PackageInfoPanel.GetPanelHalfSize();
            Vector3 itemhalfsize = new Vector3(50, 62, 0f);

            Vector3 finalpos = itempos + m_Gird.ContentLocalPosition;
            float infosizey = selfhalfsize.y + itemhalfsize.y;
            finalpos += new Vector3(0, infosizey);

            float differx = finalpos.x + selfhalfsize.x - 320f;
            float differx_ = finalpos.x - selfhalfsize.x + 320f;

            if (differx > 0)
            {
                finalpos -= new Vector3(differx, 0);
                m_PackageInfoPanel.SetArrow(differx);
            }
            else if (differx_ < 0)
            {
                finalpos -= new Vector3(differx_, 0);
                m_PackageInfoPanel.SetArrow(differx_);
            }
            else
            {
                m_PackageInfoPanel.SetArrow(0f);
            }

            m_PackageInfoPanel.transform.localPosition = finalpos;
            m_PackageInfoPanel.InitInfo(data, OnInfoPanelButtonClick);
        }
        
        private void SelectFirst()
        {
            if (m_Gird.Items.Count > 0)
            {
                PackageItem first = (PackageItem)m_Gird.Items[0];
                SelectNewItem(first);
            }
        }

        /// <summary>
        /// The old highlight is cleared before the new one is set, so at most one slot is
        /// highlighted.
        /// </summary>
        private void SelectNewItem(PackageItem newitem)
        {
            if (m_SelectItem != null)
            {
                m_SelectItem.SelectItem(false);
            }

            newitem.SelectItem(true);
            m_SelectItem = newitem;
        }

        private void UnSelectItem()
        {
            if (m_SelectItem != null)
            {
                m_SelectItem.SelectItem(false);
            }

            m_SelectItem = null;
        }

        /// <summary>
        /// The popup's position comes from the slot's place when it was opened, so dragging the
        /// grid or clicking the panel closes it.
        /// </summary>
        public void OnDragGird()
        {
            CloseInfoPanel();
        }

        public void OnClickPanel()
        {
            CloseInfoPanel();
        }

        private void CloseInfoPanel()
        {
            m_PackageInfoPanel.ClosePanel();
        }

        #endregion
    }
}
