/*
 * Equipment screen for one character: it shows a model the user can rotate, the current weapon and
 * equipment details, and a grid of items for the selected tab (weapon, equipment or preview).
 * InitPanel must run first. It clears all state, fills three item lists from the user's package
 * and the item table, and then builds the grid. Clicking a grid cell does one of three things: it
 * equips the item and saves the package and character data, it compounds or collects a piece, or
 * on the preview tab it applies the item to an unsaved copy of the character. The new-item marks
 * are kept as item ids plus one marked grid cell. These marks must be re-applied whenever the grid
 * is rebuilt. While a roll button is held, Update turns the model on every frame.
 */
using PelviRio;
using PelviRio.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class EquipmentSystemPanel : UIPanelBase, IToggleManager, IUISystemManager
    {
        public CharSystemShowItem m_Char;
        public PackageItem m_WeaponImage;
        public Text m_WeaponName;
        public Text m_WeaponInfo;
        public PackageItem m_EquipImage;
        public Text m_EquipName;
        public Text m_EquipInfo;
        public UGUI_Gird m_Package;
        public ToggleManager m_ToggleManager;
        public GameObject m_WeaponButton;
        public GameObject m_EquipButtton;
        public GameObject m_ToggleGroup;
        public PressButton m_LeftRollButton;
        public PressButton m_RightRollButton;
        /// <summary>
        /// Angle passed to RotateChar on every frame a roll button is held. The left button uses it
        /// as is and the right button negates it, so turning speed scales with frame rate.
        /// </summary>
        public float m_CharRollAngle = 2f;
        public Text m_WeaponTitle;
        public Text m_EquipTitle;
        /// <summary>
        /// The real character being edited. Preview changes go to m_PreviewCharData instead, so
        /// this one changes only through the equip calls on the user data.
        /// </summary>
        private GameCharacterData m_CharData;
        /// <summary>
        /// Equipment-type entries the character can use, plus its worn equipment as an extra
        /// Equipped entry. RefreshPackage only appends to this list and ClearData empties it.
        /// </summary>
        private List<EquipItemData> m_EquipPackage = new List<EquipItemData>();
        /// <summary>
        /// Set by either roll button's callback. While it is true, Update rotates the model by
        /// m_RollAngle.
        /// </summary>
        private bool m_IsInRoll;
        public Text m_CharName;
        /// <summary>
        /// Id of a new equipment item to mark in the grid. 0 means there is nothing to mark.
        /// </summary>
        private int m_NewMaskEquip;
        /// <summary>
        /// Id of a new weapon to mark in the grid. 0 means there is nothing to mark.
        /// </summary>
        private int m_NewMaskWeapon;
        /// <summary>
        /// Unsaved copy of m_CharData that preview clicks change. ResetPreviewData recreates it on
        /// every tab switch, and ClearData nulls it.
        /// </summary>
        private GameCharacterData m_PreviewCharData;
        /// <summary>
        /// Every item the item table lists for this character id, whether owned or not. Each entry
        /// has state None and appears only on the preview tab.
        /// </summary>
        private List<EquipItemData> m_PreviewPackage = new List<EquipItemData>();
        /// <summary>
        /// Signed rotation per frame. It keeps its last value after the button is released.
        /// </summary>
        private float m_RollAngle;
        /// <summary>
        /// Current tab. ToggleClick casts the toggle index straight to this enum, so the order of
        /// the toggles must match the enum values.
        /// </summary>
        private EquipPackageState m_SelectPack = EquipPackageState.Weapon;
        /// <summary>
        /// The one grid cell that currently carries the new mark, kept so the mark can be removed
        /// later. It is null when no cell is marked.
        /// </summary>
        private PackageItem m_MaskItem;
        /// <summary>
        /// Weapon-type entries the character can use, plus the worn weapon as an extra Equipped
        /// entry.
        /// </summary>
        private List<EquipItemData> m_WeaponPackage = new List<EquipItemData>();

        /// <summary>
        /// Applies the held rotation once per frame, so the model keeps turning for as long as a
        /// roll button reports it is pressed.
        /// </summary>
        private void Update()
        {
            if (this.m_IsInRoll)
            {
                this.m_Char.RotateChar(this.m_RollAngle);
            }
        }

        /// <summary>
        /// Order matters here. ClearData comes first because RefreshPackage only appends to the
        /// lists, and reopening without it would duplicate entries. RefreshCharShow must run before
        /// RefreshInfo and RefreshPackage because both read m_Char.Data. RefreshToggle resets the
        /// tab to Weapon before the first grid is built. RefreshNewMask comes last because it
        /// searches the grid cells that were just created.
        /// </summary>
        public void InitPanel(GameCharacterData data)
        {
            this.ClearData();
            this.m_CharData = data;
            this.RefreshCharShow(this.m_CharData, false);
            this.RefreshInfo(this.m_Char.Data);
            this.RefreshToggle();
            this.RefreshPackage();
            this.m_LeftRollButton.SetCallBack(new Callback<bool>(this.CharLeftRoll));
            this.m_RightRollButton.SetCallBack(new Callback<bool>(this.CharRightRoll));
            this.RefreshInfoTitle();
            this.RefreshNewMask();
        }

        /// <summary>
        /// Returns the panel to an empty state. It runs at the start of InitPanel and as the close
        /// callback. It does not reset m_SelectPack; RefreshToggle does that.
        /// </summary>
        private void ClearData()
        {
            this.m_Char.ResetCharRot();
            this.m_Char.ClearData();
            this.m_Package.ClearData(true);
            this.m_Package.ClearItem();
            this.m_WeaponPackage.Clear();
            this.m_EquipPackage.Clear();
            this.m_PreviewPackage.Clear();
            this.m_IsInRoll = false;
            this.m_CharData = null;
            this.m_PreviewCharData = null;
            this.m_NewMaskWeapon = 0;
            this.m_NewMaskEquip = 0;
            this.m_MaskItem = null;
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            this.ClosePanelAndClearData();
        }

        public void ClosePanelAndClearData()
        {
            // ClearData is handed to the close call as its callback rather than called here, so
            // the model and lists are reset through the close path.
            this.TryClosePanelWithNoAlpha(new Callback(this.ClearData));
        }

        /// <summary>
        /// Rebuilds the model from the given data, which can be the real character or the preview
        /// copy. With showFX set, as after an equip or preview change, it also spawns a particle on
        /// the model and plays the change-equip sound.
        /// </summary>
        private void RefreshCharShow(GameCharacterData data, bool showFX)
        {
            this.m_Char.ClearData();
            this.m_Char.Init(data, true, this, 0);
            this.m_Char.SelectChar(true);
            if (showFX)
            {
                ParticleFactory.CreatParticle(0x9c63, this.m_Char.transform);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_ChangeEquip);
            }
        }

        /// <summary>
        /// Fills the weapon slot and the equipment slot of the info area. If data is null, nothing
        /// changes. An empty slot gets the null icon, hidden stars, a placeholder name and an empty
        /// description, so no text from a previous item is left behind.
        /// </summary>
        private void RefreshInfo(GameCharacterData data)
        {
            if (data != null)
            {
                ItemData weaponData = data.GetWeaponData();
                if (weaponData != null)
                {
                    this.m_WeaponImage.InitItem(new PackageItemData(weaponData));
                    this.m_WeaponName.text = weaponData.ItemName;
                    this.m_WeaponInfo.text = weaponData.ItemDes;
                }
                else
                {
                    this.m_WeaponImage.m_Image.sprite = SpriteUtility.GetSprite(GameUtility.NullIconStr);
                    this.m_WeaponImage.HideStar();
                    this.m_WeaponName.text = GameUtility.GetString(StringType.CharInfo_NoWeapon);
                    this.m_WeaponInfo.text = string.Empty;
                }
                ItemData equipData = data.GetEquipData();
                if (equipData != null)
                {
                    this.m_EquipImage.InitItem(new PackageItemData(equipData));
                    this.m_EquipName.text = equipData.ItemName;
                    this.m_EquipInfo.text = equipData.ItemDes;
                }
                else
                {
                    this.m_EquipImage.m_Image.sprite = SpriteUtility.GetSprite(GameUtility.NullIconStr);
                    this.m_EquipImage.HideStar();
                    this.m_EquipName.text = GameUtility.GetString(StringType.CharInfo_NoSkill);
                    this.m_EquipInfo.text = string.Empty;
                }
                this.m_CharName.text = data.Data.Name;
            }
        }

        /// <summary>
        /// Registers this panel as the toggle handler and sets the tab back to Weapon, so the first
        /// grid after InitPanel shows weapons.
        /// </summary>
        private void RefreshToggle()
        {
            this.m_ToggleManager.Init(this, 1);
            if (this.m_Char != null)
            {
                this.m_ToggleGroup.SetActive(true);
                this.m_SelectPack = EquipPackageState.Weapon;
            }
        }

        /// <summary>
        /// Splits the usable items from the user's package by type. Entries of any other type go
        /// into neither list. The worn weapon and worn equipment are then appended as extra
        /// Equipped entries, which is what PackageRefreshSelect and FindItemEquipped look for. The
        /// preview list comes from the item table for this character id. The method only appends,
        /// so callers clear the lists first.
        /// </summary>
        private void RefreshPackage()
        {
            GameCharacterData data = this.m_Char.Data;
            if (data != null)
            {
                List<EquipItemData> equipUserCanUse = Singleton<UserDataManager>.Instance.UserPackageData.GetEquipUserCanUse(data, true);
                for (int i = 0; i < equipUserCanUse.Count; i++)
                {
                    if (equipUserCanUse[i].ItemData.ItemType == ItemType.Weapon)
                    {
                        this.m_WeaponPackage.Add(equipUserCanUse[i]);
                    }
                    else if (equipUserCanUse[i].ItemData.ItemType == ItemType.Equipment)
                    {
                        this.m_EquipPackage.Add(equipUserCanUse[i]);
                    }
                }
                ItemData weaponData = data.GetWeaponData();
                if (weaponData != null)
                {
                    // The worn item does not come from the package query, so it is added here with
                    // state Equipped.
                    this.m_WeaponPackage.Add(new EquipItemData(weaponData, EquipState.Equipped, -1));
                }
                ItemData equipData = data.GetEquipData();
                if (equipData != null)
                {
                    this.m_EquipPackage.Add(new EquipItemData(equipData, EquipState.Equipped, -1));
                }
                // The preview source is the item table, not the user's package, so the preview tab
                // can show items the user does not own.
                List<ItemData> equipUserCanUseByCharId = ItemDataManager.Instance.GetEquipUserCanUseByCharId((int) data.DataId);
                for (int j = 0; j < equipUserCanUseByCharId.Count; j++)
                {
                    this.m_PreviewPackage.Add(new EquipItemData(equipUserCanUseByCharId[j], EquipState.None, -1));
                }
            }
            this.RefreshPackageShow(this.m_SelectPack);
        }

        /// <summary>
        /// Copies the chosen list into a new list, so sorting and tutorial reordering never change
        /// the stored lists. Sort uses EquipItemData's own ordering.
        /// </summary>
        private void RefreshPackageShow(EquipPackageState state)
        {
            GameCharacterData data = this.m_Char.Data;
            if (data != null)
            {
                List<EquipItemData> collection = new List<EquipItemData>();
                if (state == EquipPackageState.Weapon)
                {
                    collection.AddRange(this.m_WeaponPackage);
                }
                else if (state == EquipPackageState.Equip)
                {
                    collection.AddRange(this.m_EquipPackage);
                }
                else if (state == EquipPackageState.Preview)
                {
                    collection.AddRange(this.m_PreviewPackage);
                }
                collection.Sort();
                // In the listed tutorials, one specific item is moved to a fixed position so the
                // tutorial can point at it. The item with EquipItemId 90201 goes to position 0,
                // and the item with EquipItemId 91102 goes to position 1.
                if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.EquipWeapon)
                {
                    EquipItemData itemToMove = collection.Find(new Predicate<EquipItemData>(s => s.EquipItemId == 90201));
                    if (itemToMove != null)
                    {
                        collection.Remove(itemToMove);
                        collection.Insert(0, itemToMove);
                    }
                }
                else if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.GetHonghunPiece)
                {
                    EquipItemData data3 = collection.Find(new Predicate<EquipItemData>(s => s.EquipItemId == 91102));
                    if (data3 != null)
                    {
                        collection.Remove(data3);
                        collection.Insert(1, data3);
                    }
                }
                // The grid is emptied and refilled on every call. Preview cells route clicks to
                // OnPreviewItemClick and all other cells route them to OnPackageItemClick.
                this.m_Package.ClearData(true);
                for (int i = 0; i < collection.Count; i++)
                {
                    if (state == EquipPackageState.Preview)
                    {
                        this.m_Package.AddData(new PackageItemData(collection[i], new Callback<EquipItemData>(this.OnPreviewItemClick)));
                    }
                    else
                    {
                        this.m_Package.AddData(new PackageItemData(collection[i], new Callback<EquipItemData>(this.OnPackageItemClick)));
                    }
                }
                // Empty placeholder cells are appended through GameUIManager before Validate.
                // PackageRefreshSelect reads m_Package.Items, so it runs after Validate.
                Singleton<GameUIManager>.Instance.AddNullItemToGird(this.m_Package, 12, null);
                this.m_Package.Validate();
                this.PackageRefreshSelect();
            }
        }

        /// <summary>
        /// Marks are shown only when the global new-equip flag is on and this character has new
        /// equipment. The package is then asked for the new weapon id and the new equipment id (0
        /// means none). Each tab button is marked on its own, and the ids are kept for MaskNewItem.
        /// Otherwise every mark is removed. This reads m_CharData, so InitPanel must have set it.
        /// </summary>
        private void RefreshNewMask()
        {
            if (Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.NewEquip) && Singleton<GameUIManager>.Instance.IsCharHadNewEquip((int) this.m_CharData.DataId))
            {
                int newWeaponId = 0;
                int newEquipId = 0;
                Singleton<UserDataManager>.Instance.UserPackageData.IsCharacterHadNewWeaponOrEquip(this.m_CharData, ref newWeaponId, ref newEquipId);
                GameUtility.AddNewMask(this.m_WeaponButton, newWeaponId != 0);
                GameUtility.AddNewMask(this.m_EquipButtton, newEquipId != 0);
                this.m_NewMaskWeapon = newWeaponId;
                this.m_NewMaskEquip = newEquipId;
                this.MaskNewItem();
            }
            else
            {
                GameUtility.AddNewMask(this.m_WeaponButton, false);
                GameUtility.AddNewMask(this.m_EquipButtton, false);
                this.ClearMaskItem();
            }
        }

        /// <summary>
        /// First removes any previous cell mark. It then marks only the first grid cell whose id
        /// matches the pending id for the current tab. On the weapon tab, the Equipped entry is
        /// skipped, so the mark lands on the package entry. The preview tab never gets a cell mark.
        /// </summary>
        private void MaskNewItem()
        {
            this.ClearMaskItem();
            if ((this.m_SelectPack == EquipPackageState.Weapon) && (this.m_NewMaskWeapon != 0) || ((this.m_SelectPack == EquipPackageState.Equip) && (this.m_NewMaskEquip != 0)))
            {
                for (int i = 0; i < this.m_Package.Items.Count; i++)
                {
                    PackageItem item = (PackageItem) this.m_Package.Items[i];
                    if ((((item.Data.Data.ItemState != EquipState.Equipped) && (this.m_SelectPack == EquipPackageState.Weapon)) && (item.Data.Data.EquipItemId == this.m_NewMaskWeapon)) || ((this.m_SelectPack == EquipPackageState.Equip) && (item.Data.Data.EquipItemId == this.m_NewMaskEquip)))
                    {
                        this.m_MaskItem = item;
                        GameUtility.AddNewMask(this.m_MaskItem.gameObject, true);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the mark from the remembered cell and forgets it. When no cell is marked, it
        /// does nothing.
        /// </summary>
        private void ClearMaskItem()
        {
            if (this.m_MaskItem != null)
            {
                GameUtility.AddNewMask(this.m_MaskItem.gameObject, false);
                this.m_MaskItem = null;
            }
        }

        /// <summary>
        /// Selection follows ItemState: a cell is highlighted only if its entry is Equipped. This
        /// is how the worn item stands out in the grid.
        /// </summary>
        private void PackageRefreshSelect()
        {
            for (int i = 0; i < this.m_Package.Items.Count; i++)
            {
                PackageItem item = (PackageItem) this.m_Package.Items[i];
                if (item.Data.Data.ItemState == EquipState.Equipped)
                {
                    item.SelectItem(true);
                }
                else
                {
                    item.SelectItem(false);
                }
            }
        }

        /// <summary>
        /// Equipping follows the same steps for equipment and weapons. The package must report the
        /// item as usable (a nonzero result) and the use call must succeed. Only then is the new
        /// mark cleared (if the clicked item is the marked one), both data sets are written to
        /// file, and the model and info are refreshed. The grid is then updated in place without
        /// being rebuilt.
        /// </summary>
        private void OnPackageItemClick(EquipItemData Equipdata)
        {
            GameCharacterData data = this.m_Char.Data;
            if (data != null)
            {
                if (Equipdata.ItemData.ItemType == ItemType.Equipment)
                {
                    int itemForUserToUse = Singleton<UserDataManager>.Instance.UserPackageData.GetItemForUserToUse(Equipdata.EquipItemId, (int) data.DataId);
                    if ((itemForUserToUse != 0) && Singleton<UserDataManager>.Instance.UserCharacterData.UseEquipForUser(Equipdata.EquipItemId, (int) data.DataId))
                    {
                        if ((this.m_MaskItem != null) && (this.m_MaskItem.Data.Data.EquipItemId == Equipdata.EquipItemId))
                        {
                            Singleton<UserDataManager>.Instance.UserPackageData.ClearNewEquip((int) this.m_CharData.DataId, ItemType.Equipment);
                            this.RefreshNewMask();
                        }
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                        this.RefreshCharShow(data, true);
                        this.RefreshInfo(this.m_Char.Data);
                        // The old worn entry must be set to UnEquipped before the clicked entry is
                        // set to Equipped. FindItemEquipped returns the first Equipped entry, so
                        // reversing the order could find and unequip the clicked item itself.
                        EquipItemData data2 = this.FindItemEquipped();
                        if (data2 != null)
                        {
                            data2.SetState(EquipState.UnEquipped);
                        }
                        Equipdata.SetState(EquipState.Equipped);
                        // Only redraws the existing cells from their changed entries, so the grid
                        // order stays the same.
                        this.m_Package.RefreshData();
                        this.PackageRefreshSelect();
                    }
                }
                else if (Equipdata.ItemData.ItemType == ItemType.Weapon)
                {
                    int num2 = Singleton<UserDataManager>.Instance.UserPackageData.GetItemForUserToUse(Equipdata.EquipItemId, (int) data.DataId);
                    if ((num2 != 0) && Singleton<UserDataManager>.Instance.UserCharacterData.UseWeaponForUser(Equipdata.EquipItemId, (int) data.DataId))
                    {
                        if ((this.m_MaskItem != null) && (this.m_MaskItem.Data.Data.EquipItemId == Equipdata.EquipItemId))
                        {
                            Singleton<UserDataManager>.Instance.UserPackageData.ClearNewEquip((int) this.m_CharData.DataId, ItemType.Weapon);
                            this.RefreshNewMask();
                        }
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                        this.RefreshCharShow(data, true);
                        this.RefreshInfo(this.m_Char.Data);
                        EquipItemData data3 = this.FindItemEquipped();
                        if (data3 != null)
                        {
                            data3.SetState(EquipState.UnEquipped);
                        }
                        Equipdata.SetState(EquipState.Equipped);
                        this.m_Package.RefreshData();
                        this.PackageRefreshSelect();
                    }
                }
                else if (Equipdata.ItemData.ItemType == ItemType.Piece)
                {
                    if (Equipdata.ItemState == EquipState.CanCompound)
                    {
                        PieceData pieceData = Equipdata.ItemData.GetPieceData();
                        ItemData safeData = ItemDataManager.Instance.GetSafeData(pieceData.CompoundItemId);
                        string info = string.Format(GameUtility.GetString(StringType.CompoundPiece_ItemAskString), new object[] { pieceData.NeedCash, pieceData.NeedCount, Equipdata.ItemData.ItemName, safeData.ItemName });
                        Singleton<GameUIManager>.Instance.OpenConBox(info, new Callback<object>(this.OnCompoundOkClick), Equipdata.ItemData.Id);
                    }
                    else if (Equipdata.ItemState == EquipState.CanCollect)
                    {
                        Singleton<GameUIManager>.Instance.OpenQuickGainPanel(Equipdata.EquipItemId, UIPanelType.EquipmentSystemPanel);
                    }
                }
            }
        }

        /// <summary>
        /// On the first preview click the real data is copied if no copy exists yet.
        /// ResetPreviewData normally makes the copy when switching tabs. The copy is changed only
        /// when the clicked item differs from the current preview slot, so clicking the same item
        /// again does not replay the effect. Nothing here is saved or touches m_CharData.
        /// </summary>
        private void OnPreviewItemClick(EquipItemData Equipdata)
        {
            if ((this.m_PreviewCharData == null) && (this.m_Char.Data != null))
            {
                this.m_PreviewCharData = new GameCharacterData(this.m_CharData);
            }
            if (this.m_PreviewCharData != null)
            {
                bool flag = false;
                if ((Equipdata.ItemData.ItemType == ItemType.Weapon) && (Equipdata.ItemData.Id != this.m_PreviewCharData.WeaponId))
                {
                    flag = true;
                    this.m_PreviewCharData.WeaponId = (ObscuredInt) Equipdata.ItemData.Id;
                }
                else if ((Equipdata.ItemData.ItemType == ItemType.Equipment) && (Equipdata.ItemData.Id != this.m_PreviewCharData.EquipId))
                {
                    flag = true;
                    this.m_PreviewCharData.EquipId = (ObscuredInt) Equipdata.ItemData.Id;
                }
                if (flag)
                {
                    this.RefreshCharShow(this.m_PreviewCharData, true);
                    this.RefreshInfo(this.m_PreviewCharData);
                    this.RefreshPreviewSelect();
                }
            }
        }

        /// <summary>
        /// Highlights and preview-flags the cells whose item id matches the preview weapon or
        /// equipment, and clears the others. This replaces the Equipped-based highlight that
        /// PackageRefreshSelect gave the grid. Cells with item id 0 are left unchanged.
        /// </summary>
        private void RefreshPreviewSelect()
        {
            if (this.m_PreviewCharData != null)
            {
                for (int i = 0; i < this.m_Package.Items.Count; i++)
                {
                    PackageItem item = (PackageItem) this.m_Package.Items[i];
                    if (item.Data.Data.ItemData.Id != 0)
                    {
                        ItemData weaponData = this.m_PreviewCharData.GetWeaponData();
                        ItemData equipData = this.m_PreviewCharData.GetEquipData();
                        if (((weaponData != null) && (item.Data.Data.ItemData.Id == weaponData.Id)) || ((equipData != null) && (item.Data.Data.ItemData.Id == equipData.Id)))
                        {
                            item.SelectItem(true);
                            item.SetPreView(true);
                        }
                        else
                        {
                            item.SelectItem(false);
                            item.SetPreView(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// pieceid is the boxed item id given to OpenConBox. Cash is checked before CompoundPiece
        /// and taken only after it returns true. If compounding fails, nothing else happens and the
        /// box stays open. If cash is short, the cash panel opens over the box. An unknown or
        /// non-piece id just closes the box.
        /// </summary>
        private void OnCompoundOkClick(object pieceid)
        {
            ItemData data = ItemDataManager.Instance.GetData((int) pieceid);
            if ((data != null) && (data.ItemType == ItemType.Piece))
            {
                PieceData pieceData = data.GetPieceData();
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.Cash >= pieceData.NeedCash)
                {
                    if (Singleton<UserDataManager>.Instance.UserPackageData.CompoundPiece(data))
                    {
                        Singleton<UserDataManager>.Instance.AddCash(-pieceData.NeedCash, true, true);
                        ItemData data2 = ItemDataManager.Instance.GetData(pieceData.CompoundItemId);
                        // A compound result marked IsNewNotice that is a character, weapon or
                        // equipment gets the new-item screen. Any other result gets a plain
                        // success message.
                        if (data2.IsNewNotice && ((data2.ItemType == ItemType.Character) || (data2.ItemType == ItemType.Weapon) || (data2.ItemType == ItemType.Equipment)))
                        {
                            Singleton<GameUIManager>.Instance.OpenNewChar(data2, null, null);
                        }
                        else
                        {
                            Singleton<GameUIManager>.Instance.ShowMessage(StringType.CompoundPiece_Success);
                        }
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                        // ClearData nulls m_CharData, so the reference is saved and restored
                        // around it. The lists are then rebuilt from scratch, so piece states
                        // reflect the new counts. The current tab is kept because RefreshToggle is
                        // not called.
                        GameCharacterData charData = this.m_CharData;
                        this.ClearData();
                        this.m_CharData = charData;
                        this.RefreshCharShow(this.m_CharData, false);
                        this.RefreshInfo(this.m_Char.Data);
                        this.RefreshPackage();
                        Singleton<GameUIManager>.Instance.CloseConBox();
                    }
                }
                else
                {
                    Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel(OpenConxBoxType.Default, 0);
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.CloseConBox();
            }
        }

        /// <summary>
        /// Returns the first Equipped entry in the list for the current tab. It returns null on the
        /// preview tab or when nothing is worn.
        /// </summary>
        private EquipItemData FindItemEquipped()
        {
            EquipItemData data = null;
            int index = 0;
            if (this.m_SelectPack == EquipPackageState.Equip)
            {
                while (index < this.m_EquipPackage.Count)
                {
                    if (this.m_EquipPackage[index].ItemState == EquipState.Equipped)
                    {
                        data = this.m_EquipPackage[index];
                        break;
                    }
                    index++;
                }
            }
            else if (this.m_SelectPack == EquipPackageState.Weapon)
            {
                while (index < this.m_WeaponPackage.Count)
                {
                    if (this.m_WeaponPackage[index].ItemState == EquipState.Equipped)
                    {
                        data = this.m_WeaponPackage[index];
                        break;
                    }
                    index++;
                }
            }
            return data;
        }

        /// <summary>
        /// Preview titles are shown only on the preview tab. Every other tab shows the info titles.
        /// </summary>
        private void RefreshInfoTitle()
        {
            bool flag = this.m_SelectPack == EquipPackageState.Preview;
            if (flag)
            {
                this.m_WeaponTitle.text = GameUtility.GetString(StringType.EquipSystem_WeaponPreView);
                this.m_EquipTitle.text = GameUtility.GetString(StringType.EquipSystem_EquipPreView);
            }
            else
            {
                this.m_WeaponTitle.text = GameUtility.GetString(StringType.EquipSystem_WeaponInfo);
                this.m_EquipTitle.text = GameUtility.GetString(StringType.EquipSystem_EquipInfo);
            }
        }

        /// <summary>
        /// Runs on every tab switch. It first shows the real character again, dropping any earlier
        /// preview, and then makes a fresh copy. A hero is copied through HeroData's copy
        /// constructor, so the copy stays a HeroData.
        /// </summary>
        private void ResetPreviewData()
        {
            this.RefreshInfo(this.m_CharData);
            this.RefreshCharShow(this.m_CharData, false);
            if (this.m_CharData.Data.IsHero)
            {
                HeroData data = (HeroData) this.m_CharData;
                this.m_PreviewCharData = new HeroData(data);
            }
            else
            {
                this.m_PreviewCharData = new GameCharacterData(this.m_CharData);
            }
            this.RefreshInfoTitle();
        }

        /// <summary>
        /// Clicking the current tab again does nothing. The order matters: reset the preview,
        /// rebuild the grid, apply the preview highlights on the preview tab, and mark the new item
        /// last, because the mark searches the cells that were just built.
        /// </summary>
        public void ToggleClick(int index)
        {
            if (this.m_SelectPack != ((EquipPackageState) index))
            {
                this.m_SelectPack = (EquipPackageState) index;
                this.ResetPreviewData();
                this.RefreshPackageShow(this.m_SelectPack);
                if (this.m_SelectPack == EquipPackageState.Preview)
                {
                    this.RefreshPreviewSelect();
                }
                this.MaskNewItem();
            }
        }

        /// <summary>
        /// isOn comes from the press button. Releasing either roll button stops rotation, whichever
        /// one started it.
        /// </summary>
        public void CharLeftRoll(bool isOn)
        {
            this.m_IsInRoll = isOn;
            if (isOn)
            {
                this.m_RollAngle = this.m_CharRollAngle;
            }
        }

        public void CharRightRoll(bool isOn)
        {
            this.m_IsInRoll = isOn;
            if (isOn)
            {
                this.m_RollAngle = -this.m_CharRollAngle;
            }
        }

        /// <summary>
        /// Empty handler; dragging has no effect on this panel.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
        }

        /// <summary>
        /// A click on any child cell, whatever its index, plays the model's attack action.
        /// </summary>
        public void OnChildClick(int Index)
        {
            this.m_Char.TriggerAction(Garvibex.Battle.CharActionType.Attack);
        }

        public void OnDragEnd(Vector2 delta)
        {
        }
    }
}
