/*
 * Runs the character management screen: a grid of owned characters, a rotatable preview, weapon
 * and equipment info, and a package grid of gear the previewed character can use. CharSelectItem
 * and CharSelectItemData pair each character cell with its data and send clicks back to the panel
 * through a callback. CharSystemPanel keeps the chosen character in m_CharData. When that changes
 * (opening, clicking a cell, switching sort tab, compounding a piece), it rebuilds the preview
 * first, then the info, package and "new" markers, because those steps read m_Char.Data from the
 * preview. Equipping writes package and character data to file, then swaps Equipped states in
 * m_Package in place.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using PelviRio;
using PelviRio.UI;
using UnityEngine.UI;
using Garvibex;

namespace Garvibex.UI
{
    /// <summary>
    /// Grid cell for one character, showing its profile sprite and a selection highlight taken from
    /// its CharSelectItemData.
    /// </summary>
    public class CharSelectItem : DragItem
    {
        public Image m_Icon;
        public Image m_SelectImage;
        private CharSelectItemData m_Data;

        public CharSelectItemData Data { get { return m_Data; } }

        public override void ClearData()
        {
            m_Data = null;
        }

        /// <summary>
        /// Reloads only when a different data object arrives, so rebinding the same data skips the
        /// sprite lookup. An argument that is not a CharSelectItemData stores null, and Refresh
        /// then leaves the cell as it was.
        /// </summary>
        public override void InitItem(IDragItemData data)
        {
            CharSelectItemData charData = data as CharSelectItemData;
            if (m_Data != data)
            {
                this.m_Data = charData;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // m_Data.Data is the GameCharacterData; its own Data holds the profile name used
                // as the sprite key.
                m_Icon.sprite = SpriteUtility.GetSprite(m_Data.Data.Data.ProfileName);
                // IsSelect only reflects the flag given at construction; later highlight changes
                // go straight through Select on the cell.
                Select(m_Data.IsSelect);
            }
        }

        public void Select(bool isselect)
        {
            m_SelectImage.enabled = isselect;
        }

        /// <summary>
        /// Passes this cell to the data's callback so the panel knows which cell to highlight.
        /// </summary>
        public void OnClick()
        {
            m_Data.OnClick(this);
        }
    }

    /// <summary>
    /// Holds the character, its initial selection flag and the click callback for one grid cell;
    /// none of them change after construction.
    /// </summary>
    public class CharSelectItemData : IDragItemData
    {
        private Callback<CharSelectItem> m_Callback;
        private bool m_IsSelect;
        private GameCharacterData m_Data;

        public CharSelectItemData(GameCharacterData data, bool isselect, Callback<CharSelectItem> callback)
        {
            m_Data = data;
            m_Callback = callback;
            m_IsSelect = isselect;
        }

        public bool IsSelect { get { return m_IsSelect; } }

        public GameCharacterData Data { get { return m_Data; } }

        /// <summary>
        /// A null callback makes the click do nothing.
        /// </summary>
        public void OnClick(CharSelectItem item)
        {
            if (m_Callback != null)
            {
                m_Callback(item);
            }
        }
    }

    /// <summary>
    /// The panel also receives tab clicks through IToggleManager and preview input through
    /// IUISystemManager.
    /// </summary>
    public class CharSystemPanel : UIPanelBase, IToggleManager, IUISystemManager
    {
        public CharSystemShowItem m_Char;
        public Text m_CharName;
        public PressButton m_LeftRollButton;
        public PressButton m_RightRollButton;
        public GameObject m_CharExpButton;
        public Text m_CharAtk;
        public List<Image> m_CharBlock;
        public UGUI_Gird m_PackageGird;
        /// <summary>
        /// Added to the preview's Y rotation every frame while a roll button is held;
        /// Transform.Rotate takes degrees, so the default 2 at 60 frames per second gives 120
        /// degrees a second.
        /// </summary>
        public float m_CharRollAngle = 2;

        public Image m_WeaponImage;
        public Text m_WeaponDes;

        public Image m_EquipImage;
        public Text m_EquipDes;

        public ToggleManager m_ToggleManager;

        public UGUI_Gird m_CharGird;

        public UIPanelBase m_LvQAPanel;

        /// <summary>
        /// Working list of package entries for the current character. It also holds extra Equipped
        /// entries for the gear the character wears. FindItemEquipped searches it, and equipping
        /// changes its states in place.
        /// </summary>
        private List<EquipItemData> m_Package = new List<EquipItemData>();

        /// <summary>
        /// Chosen character; null tells RefreshCharGird to take the first character that passes the
        /// sort filter.
        /// </summary>
        private GameCharacterData m_CharData;

        //new mask
        private int m_NewMaskWeapon;
        /// <summary>
        /// Item ids to mark as new for the current character, one for a weapon and one for
        /// equipment; 0 means no mark.
        /// </summary>
        private int m_NewMaskEquip;

        /// <summary>
        /// Package cells that carry a new marker now, kept so ClearMaskItem can take the marker off
        /// before the cells are reused.
        /// </summary>
        private EquipItem m_WeaponMaskItem;
        private EquipItem m_EquipMaskItem;

        /// <summary>
        /// Set by the roll buttons and read every frame in Update; the sign of m_RollAngle gives
        /// the direction.
        /// </summary>
        private bool m_IsInRoll;
        private float m_RollAngle;

        private SortType m_SelectSort = SortType.All;

        private CharSelectItem m_SelectItem;

        private Callback m_ExitButtonCallBack;

        /// <summary>
        /// Rotation is applied once per frame, so the turning speed depends on the frame rate.
        /// </summary>
        private void Update()
        {
            if (m_IsInRoll)
            {
                m_Char.RotateChar(m_RollAngle);
            }
        }

        /// <summary>
        /// Order matters here. ClearData sets m_CharData to null, so RefreshCharGird picks the
        /// first matching character. RefreshCharShow loads that character into m_Char, and
        /// RefreshInfo and RefreshPackage read m_Char.Data, so they must come after it.
        /// RefreshNewMask marks cells of the package grid, so it runs once that grid is filled.
        /// </summary>
        public void InitPanel(Callback exitCallback)
        {
            ClearData();
            RefreshToggle();
            RefreshCharGird();
            RefreshCharShow(false);
            RefreshInfo(m_Char.Data);
            RefreshPackage();

            m_LeftRollButton.SetCallBack(CharLeftRoll);
            m_RightRollButton.SetCallBack(CharRightRoll);

            RefreshNewMask();

            SetCloseCallBack(exitCallback);

            ShowPanelDirect(UIPanelType.CharSystemPanel, false);
        }

        /// <summary>
        /// Resets all state for this visit, including the chosen character and the sort tab, so
        /// every opening starts from the first character under SortType.All.
        /// </summary>
        private void ClearData()
        {
            m_Char.ResetCharRot();
            m_Char.ClearData();
            m_PackageGird.ClearData(true);
            m_PackageGird.ClearItem();
            m_CharGird.ClearData(true);
            m_CharGird.ClearItem();
            m_Package.Clear();

            m_IsInRoll = false;
            m_CharData = null;

            m_NewMaskWeapon = 0;
            m_NewMaskEquip = 0;

            m_WeaponMaskItem = null;
            m_EquipMaskItem = null;
            m_SelectItem = null;
            m_SelectSort = SortType.All;
        }

        /// <summary>
        /// Clearing the panel's data happens through ClosePanelAndClearData and the close hook
        /// below, not in this handler.
        /// </summary>
        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelAndClearData();
            if (m_ExitButtonCallBack != null)
            {
                m_ExitButtonCallBack();
                m_ExitButtonCallBack = null;
            }
        }

        public void ClosePanelAndClearData()
        {
            ClosePanelDirect(true);
        }

        /// <summary>
        /// ClearData runs from this base-panel hook, not from ClosePanelAndClearData.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            ClearData();
        }

        /// <summary>
        /// Filters the owned characters by sort tab. SortType.All keeps everyone; any other tab
        /// keeps characters whose weapon block type equals the tab's block type. Example: a tab
        /// mapped to block type 2 and characters with blocks [1, 2, 2] leaves the last two. If
        /// m_CharData was null, the first of them becomes current and is highlighted. A current
        /// character that the filter removes stays current, but no cell is flagged.
        /// </summary>
        private void RefreshCharGird()
        {
            List<GameCharacterData> list = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllCharacterID();
            int blocktype = GameUtility.GetBlockTypeBySortType(m_SelectSort);
            bool bSetFirst = false;
            this.m_CharGird.ClearData(true);
            for (int i = 0; i < list.Count; i++)
            {
                if (m_SelectSort == SortType.All || (int)list[i].GetWeaponBlockType() == blocktype)
                {
                    if (m_CharData == null)
                    {
                        m_CharData = list[i];
                        // Becomes the current character here; bSetFirst makes sure its cell gets
                        // highlighted after the grid is built.
                        this.m_CharGird.AddData(new CharSelectItemData(list[i], true, OnCharSelectClick));
                        bSetFirst = true;
                    }
                    else if (m_CharData.DataId == list[i].DataId)
                    {
                        this.m_CharGird.AddData(new CharSelectItemData(list[i], true, OnCharSelectClick));
                    }
                    else
                    {
                        this.m_CharGird.AddData(new CharSelectItemData(list[i], false, OnCharSelectClick));
                    }
                }
            }
            // SelectFirst reads the grid's Items, so it runs after Validate.
            this.m_CharGird.Validate();

            if (bSetFirst)
            {
                SelectFirst();
            }
        }

        /// <summary>
        /// Rebuilds the preview for m_CharData with block icons hidden and this panel as its
        /// IUISystemManager. showFX is true only after an equip change; it spawns particle 40035 on
        /// the preview and plays the change-equip sound.
        /// </summary>
        private void RefreshCharShow(bool showFX)
        {
            this.m_Char.ClearData();
            this.m_Char.Init(m_CharData, false, this);
            this.m_Char.SelectChar(true);
            if(showFX)
            {
                ParticleFactory.CreatParticle(40035, m_Char.transform);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_ChangeEquip);
            }
        }

        /// <summary>
        /// Null data leaves every label as it was. A missing weapon or equipment shows the null
        /// icon with the no-weapon or no-skill string. The experience button appears only for
        /// heroes.
        /// </summary>
        private void RefreshInfo(GameCharacterData data)
        {
            if (data != null)
            {
                ItemData weapondata = data.GetWeaponData();
                if (weapondata != null)
                {
                    m_WeaponImage.sprite = SpriteUtility.GetSprite(weapondata.ItemIcon);
                    m_WeaponDes.text = weapondata.ItemDes;
                }
                else
                {
                    m_WeaponImage.sprite = SpriteUtility.GetSprite(GameUtility.NullIconStr);
                    m_WeaponDes.text = GameUtility.GetString(StringType.CharInfo_NoWeapon);
                }
				ItemData equdata = data.GetEquipData();
				if (equdata != null)
				{
					m_EquipImage.sprite = SpriteUtility.GetSprite(equdata.ItemIcon);
					m_EquipDes.text = equdata.ItemDes;
				}
				else
				{
					m_EquipImage.sprite = SpriteUtility.GetSprite(GameUtility.NullIconStr);
					m_EquipDes.text = GameUtility.GetString(StringType.CharInfo_NoSkill);
				}
				m_CharName.text = data.Data.Name;
                // RefreshSkillShow reads m_CharData, not data. Callers pass m_Char.Data, which
                // RefreshCharShow has just set from m_CharData, so the two match.
                RefreshSkillShow();

                m_CharExpButton.SetActive(data.Data.IsHero);
            }
        }

		
        /// <summary>
        /// Heroes show every block type from HeroData; other characters show their weapon's block
        /// type, if any, together with their normal attack value. Icons are centred on x = 0 with
        /// 35 units between them. Example: 3 icons gives div = 1 and startpos = -35, so x = -35, 0,
        /// 35. 2 icons gives startpos = -35 + 17 = -18, so x = -18, 17.
        /// </summary>
        private void RefreshSkillShow()
        {
            GameCharacterData charData = m_CharData;
            List<BlockType> blocktypelist = new List<BlockType>();
            if (charData != null && charData.Data.IsHero)
			{
                HeroData herodata = charData as HeroData;
                // If the hero object is not a HeroData, the list stays empty and no block icons
                // are shown.
                if (herodata != null) blocktypelist = herodata.AllBlockType;
                m_CharAtk.text = GameUtility.GetHeroNormalAtkValue(herodata).ToString();
            }
            else if (charData != null)
			{
                BlockType blocktype = charData.GetWeaponBlockType();
                if (blocktype != BlockType.None) blocktypelist.Add(blocktype);
                m_CharAtk.text = GameUtility.GetCharacterNormalAtkValue(charData).ToString();
            }

            int dis = 35;
            int count = blocktypelist.Count;
            bool Isdouble = count % 2 == 0;
            int div = count / 2;
            int startpos = -(dis * div);
            if (Isdouble) startpos += (int)(dis * 0.5f);


            for (var i = 0; i < m_CharBlock.Count; i++)
            {
                // Slots past count are hidden but still moved into the row.
                var isTrue = i < count;
                m_CharBlock[i].enabled = isTrue;
                m_CharBlock[i].rectTransform.anchoredPosition = new Vector2(startpos + (i * dis), 0);
                if (i < count)
                {
                    m_CharBlock[i].sprite = GameUtility.GetBlockTypeSpriteName(blocktypelist[i]);
                }
            }
        }

        /// <summary>
        /// Starts the tab set with this panel as its IToggleManager and SortType.Attack as the
        /// index passed in.
        /// </summary>
        private void RefreshToggle()
        {
            m_ToggleManager.Init(this, (int)SortType.Attack);
        }

        /// <summary>
        /// Refills m_Package from the items the previewed character can use, keeping only weapons
        /// and equipment. It then adds the character's worn weapon and equipment as new Equipped
        /// entries, with -1 as the third argument. A null preview character leaves m_Package
        /// untouched, and RefreshPackageShow then does nothing.
        /// </summary>
        private void RefreshPackage()
        {
			GameCharacterData charData = m_Char.Data;
			if (charData != null)
			{
				m_Package.Clear();
				List<EquipItemData> list = Singleton<UserDataManager>.Instance.UserPackageData.GetEquipUserCanUse(charData, true);
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].ItemData.ItemType == ItemType.Weapon || list[i].ItemData.ItemType == ItemType.Equipment)
					{
						m_Package.Add(list[i]);
					}
				}
				ItemData weapondata = charData.GetWeaponData();
				if (weapondata != null)
				{
					m_Package.Add(new EquipItemData(weapondata, EquipState.Equipped, -1));
				}
				ItemData equdata = charData.GetEquipData();
				if (equdata != null)
				{
					m_Package.Add(new EquipItemData(equdata, EquipState.Equipped, -1));
				}
			}
            RefreshPackageShow();
        }

        /// <summary>
        /// Sorts a copy using EquipItemData's own ordering, so m_Package keeps its order. During
        /// the EquipWeapon tutorial, item 90201 moves to the first slot. During the GetHonghunPiece
        /// tutorial, item 91102 moves to the second slot. Placeholder cells are then added through
        /// AddNullItemToGird, and Equipped entries are highlighted after Validate.
        /// </summary>
        private void RefreshPackageShow()
        {
            GameCharacterData charData = m_Char.Data;
            if (charData != null)
			{
                List<EquipItemData> list = new List<EquipItemData>();
                list.AddRange(m_Package);
				list.Sort();
				if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.EquipWeapon)
				{
					EquipItemData item = list.Find((s) => { return s.EquipItemId == 90201; });
					if (item != null)
					{
						list.Remove(item);
						list.Insert(0, item);
					}
				}
				else if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.GetHonghunPiece)
				{
					EquipItemData item = list.Find((s) => { return s.EquipItemId == 91102; });
					if (item != null)
					{
						list.Remove(item);
						list.Insert(1, item);
					}
				}
				m_PackageGird.ClearData(true);
				for (int i = 0; i < list.Count; i++)
				{
					m_PackageGird.AddData(new PackageItemData(list[i], OnPackageItemClick));
				}
				Singleton<GameUIManager>.Instance.AddNullItemToGird(m_PackageGird, 9);
				m_PackageGird.Validate();
				PackageRefreshSelect();
			}
        }

        /// <summary>
        /// Updates markers on three targets: the package cells of the current character, the sort
        /// tabs and the character cells. Package marks are set only when the global new-equip flag
        /// is on and the current character has new gear; otherwise the old marks are removed.
        /// </summary>
        private void RefreshNewMask()
        {
            if (Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.NewEquip) && Singleton<GameUIManager>.Instance.IsCharHadNewEquip((int)m_CharData.DataId))
            {
                int weaponIndex = 0;
                int equipIndex = 0;
                // Fills both ids by reference; an id left at 0 means nothing of that kind is new.
                Singleton<UserDataManager>.Instance.UserPackageData.IsCharacterHadNewWeaponOrEquip(m_CharData, ref weaponIndex, ref equipIndex);
                m_NewMaskWeapon = weaponIndex;
                m_NewMaskEquip = equipIndex;
                MaskNewItem();
            }
            else
            {
                ClearMaskItem();
            }

            // Sort value i drives toggle item i - 1. The Attack tab follows the global new-equip
            // flag; every other tab asks about its own block type.
            for (int i = 1; i < (int)SortType.Max; i++)
            {
                bool bNew = false;
                if ((SortType)i == SortType.Attack)
                {
                    bNew = Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.NewEquip);
                }
                else
                {
                    BlockType bType = (BlockType)GameUtility.GetBlockTypeBySortType((SortType)i);
                    bNew = Singleton<GameUIManager>.Instance.IsBlockTypeHadNewEquip(bType);
                }
                GameUtility.AddNewMask(m_ToggleManager.m_ToggleItem[i - 1].gameObject, bNew);
            }

            for (int i = 0; i < m_CharGird.Items.Count; i++)
            {
                CharSelectItem charUI = m_CharGird.Items[i] as CharSelectItem;
                bool bNew = Singleton<GameUIManager>.Instance.IsCharHadNewEquip((int)charUI.Data.Data.DataId);
                GameUtility.AddNewMask(charUI.gameObject, bNew);
            }
        }

        /// <summary>
        /// Removes the old marks first, then marks the unequipped cells whose ids match. Equipped
        /// entries are skipped, so the copy the character wears never gets the marker.
        /// </summary>
        private void MaskNewItem()
        {
            ClearMaskItem();
            if (m_NewMaskWeapon != 0 || m_NewMaskEquip != 0)
            {
                for (int i = 0; i < m_PackageGird.Items.Count; i++)
                {
                    EquipItem item = m_PackageGird.Items[i] as EquipItem;
                    if (item.Data.Data.ItemState != EquipState.Equipped)
                    {
                        if (item.Data.Data.ItemData.ItemType == ItemType.Weapon && item.Data.Data.EquipItemId == m_NewMaskWeapon)
                        {
                            m_WeaponMaskItem = item;
                            GameUtility.AddNewMask(m_WeaponMaskItem.gameObject, true);
                        }
                        else if (item.Data.Data.ItemData.ItemType == ItemType.Equipment && item.Data.Data.EquipItemId == m_NewMaskEquip)
                        {
                            m_EquipMaskItem = item;
                            GameUtility.AddNewMask(m_EquipMaskItem.gameObject, true);
                        }
                    }
                }
            }
        }

        private void ClearMaskItem()
        {
            if (m_WeaponMaskItem != null)
            {
                GameUtility.AddNewMask(m_WeaponMaskItem.gameObject, false);
                m_WeaponMaskItem = null;
            }
            if (m_EquipMaskItem != null)
            {
                GameUtility.AddNewMask(m_EquipMaskItem.gameObject, false);
                m_EquipMaskItem = null;
            }
        }

        /// <summary>
        /// The highlight mirrors the Equipped state, so it is recomputed after every state change.
        /// </summary>
        private void PackageRefreshSelect()
        {
            for (int i = 0; i < m_PackageGird.Items.Count; i++)
            {
                EquipItem item = m_PackageGird.Items[i] as EquipItem;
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
        /// Weapons and equipment are equipped only if GetItemForUserToUse returns non-zero and the
        /// Use call succeeds. If the clicked cell carried the new marker, that flag is cleared
        /// first. Package and character data are written to file before the preview and info are
        /// rebuilt. A piece that can be compounded opens a confirm box whose callback receives the
        /// piece id. A piece that can be collected opens the quick-gain panel.
        /// </summary>
        private void OnPackageItemClick(EquipItemData Equipdata)
        {
            GameCharacterData curchar = m_CharData;
            if (curchar != null)
			{
				if (Equipdata.ItemData.ItemType == ItemType.Equipment)
				{
					int item = Singleton<UserDataManager>.Instance.UserPackageData.GetItemForUserToUse(Equipdata.EquipItemId, (int)curchar.DataId);
					if (item != 0)
					{
						if (Singleton<UserDataManager>.Instance.UserCharacterData.UseEquipForUser(Equipdata.EquipItemId, (int)curchar.DataId))
						{
                            if (m_EquipMaskItem != null && m_EquipMaskItem.Data.Data.EquipItemId == Equipdata.EquipItemId) {
                                Singleton<UserDataManager>.Instance.UserPackageData.ClearNewEquip((int)m_CharData.DataId, ItemType.Equipment);
                                RefreshNewMask();
                            }
							Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
							Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
							RefreshCharShow(true);
							RefreshInfo(m_Char.Data);
							// The previous Equipped entry is looked up before the clicked one is
							// marked. Otherwise FindItemEquipped could return the clicked entry
							// itself and unequip it.
							EquipItemData itemequiped = FindItemEquipped(ItemType.Equipment);
							if (itemequiped != null)
							{
								itemequiped.SetState(EquipState.UnEquipped);
							}
							Equipdata.SetState(EquipState.Equipped);
							m_PackageGird.RefreshData();
							PackageRefreshSelect();
						}
					}
				}
				else if (Equipdata.ItemData.ItemType == ItemType.Weapon)
				{
					int item = Singleton<UserDataManager>.Instance.UserPackageData.GetItemForUserToUse(Equipdata.EquipItemId, (int)curchar.DataId);
					if (item != 0)
					{
						if (Singleton<UserDataManager>.Instance.UserCharacterData.UseWeaponForUser(Equipdata.EquipItemId, (int)curchar.DataId))
						{
                            if (m_WeaponMaskItem != null && m_WeaponMaskItem.Data.Data.EquipItemId == Equipdata.EquipItemId) {
                                Singleton<UserDataManager>.Instance.UserPackageData.ClearNewEquip((int)m_CharData.DataId, ItemType.Weapon);
                                RefreshNewMask();
                            }
							Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
							Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
							RefreshCharShow(true);
							RefreshInfo(m_Char.Data);
							EquipItemData itemequiped = FindItemEquipped(ItemType.Weapon);
							if (itemequiped != null)
							{
								itemequiped.SetState(EquipState.UnEquipped);
							}
							Equipdata.SetState(EquipState.Equipped);
							m_PackageGird.RefreshData();
							PackageRefreshSelect();
						}
					}
				}
				else if (Equipdata.ItemData.ItemType == ItemType.Piece && Equipdata.ItemState == EquipState.CanCompound)
				{
					PieceData piecedata = Equipdata.ItemData.GetPieceData();
					ItemData itemdata = ItemDataManager.Instance.GetSafeData(piecedata.CompoundItemId);
					// The format arguments are the cash cost, the piece count, the piece name and
					// the resulting item's name, in that order.
					string msg = string.Format(GameUtility.GetString(StringType.CompoundPiece_ItemAskString), piecedata.NeedCash, piecedata.NeedCount, Equipdata.ItemData.ItemName, itemdata.ItemName);
					Singleton<GameUIManager>.Instance.OpenConBox(msg, OnCompoundOkClick, Equipdata.ItemData.Id);
				}
				else if (Equipdata.ItemData.ItemType == ItemType.Piece && Equipdata.ItemState == EquipState.CanCollect)
				{
					Singleton<GameUIManager>.Instance.OpenQuickGainPanel(Equipdata.EquipItemId, UIPanelType.CharSystemPanel);
				}
			}
        }

        /// <summary>
        /// pieceid is the item id that OpenConBox was given. Cash is checked against NeedCash
        /// before CompoundPiece and taken only after success, and only when the cost is positive.
        /// Example: 500 cash and NeedCash 300 compounds and leaves 200; with 200 cash the
        /// cash-not-enough panel opens. A failed compound leaves the box open; an id that is not a
        /// piece closes it.
        /// </summary>
        private void OnCompoundOkClick(object pieceid)
        {
            ItemData d = ItemDataManager.Instance.GetData((int)pieceid);
            if (d != null && d.ItemType == ItemType.Piece)
            {
                PieceData piecedata = d.GetPieceData();
                if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash >= piecedata.NeedCash)
                {
                    if (Singleton<UserDataManager>.Instance.UserPackageData.CompoundPiece(d))
                    {
                        if (piecedata.NeedCash > 0) Singleton<UserDataManager>.Instance.AddCash(-piecedata.NeedCash);
                        ItemData itemdata = ItemDataManager.Instance.GetData(piecedata.CompoundItemId);
                        if (itemdata.IsNewNotice && (itemdata.ItemType == ItemType.Character || itemdata.ItemType == ItemType.Weapon || itemdata.ItemType == ItemType.Equipment))
                        {
                            Singleton<GameUIManager>.Instance.OpenNewChar(itemdata, null);
                        }
                        else
                        {
                            Singleton<GameUIManager>.Instance.ShowMessage(StringType.CompoundPiece_Success);
                        }
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                        GameCharacterData curchar = m_CharData;
                        // ClearData sets both the character and the sort to defaults, so they are
                        // saved here and restored after it.
                        SortType cursort = m_SelectSort;
                        ClearData();
                        m_CharData = curchar;
                        m_SelectSort = cursort;
                        RefreshCharGird();
                        // When m_CharData is already set, RefreshCharGird does not set
                        // m_SelectItem, so this finds the rebuilt cell again.
                        RefreshCharSelectItem();
                        RefreshCharShow(false);
                        RefreshInfo(m_Char.Data);
                        RefreshPackage();
                        RefreshNewMask();
                        Singleton<GameUIManager>.Instance.CloseConBox();
                    }
                }
                else
                {
                    Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel(OpenConxBoxType.Default);
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.CloseConBox();
            }
        }

        /// <summary>
        /// Returns the first Equipped entry of the given type in m_Package, or null if there is
        /// none.
        /// </summary>
        private EquipItemData FindItemEquipped(ItemType type)
        {
            EquipItemData item = null;
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].ItemData.ItemType == type && m_Package[i].ItemState == EquipState.Equipped)
                {
                    item = m_Package[i];
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Does nothing on an empty grid.
        /// </summary>
        private void SelectFirst()
        {
            if (m_CharGird.Items.Count > 0)
            {
                var item = m_CharGird.Items[0] as CharSelectItem;
                SelectNewItem(item);
            }
        }

        /// <summary>
        /// Only one cell is highlighted at a time; newitem must not be null.
        /// </summary>
        private void SelectNewItem(CharSelectItem newitem)
        {
            if (m_SelectItem != null)
            {
                m_SelectItem.Select(false);
            }
            newitem.Select(true);
            m_SelectItem = newitem;
        }

        /// <summary>
        /// Clicking the current cell again does nothing. After a new character loads, the preview
        /// rotation is reset.
        /// </summary>
        private void OnCharSelectClick(CharSelectItem item)
        {
            if(item != m_SelectItem)
            {
                SelectNewItem(item);
                m_CharData = item.Data.Data;
                RefreshCharShow(false);
                RefreshInfo(m_Char.Data);
                RefreshPackage();
                RefreshNewMask();
                m_Char.ResetCharRot();
            }
        }

        /// <summary>
        /// Only points m_SelectItem at the cell for m_CharData and leaves the highlight as it is.
        /// It is set to null when that character is filtered out.
        /// </summary>
        private void RefreshCharSelectItem()
        {
            if (m_CharData != null)
            {
                m_SelectItem = null;
                for (var i = 0; i < m_CharGird.Items.Count; i++)
                {
                    var item = m_CharGird.Items[i] as CharSelectItem;
                    if (item.Data.Data.DataId == m_CharData.DataId)
                    {
                        m_SelectItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clicking the current tab does nothing; the index is taken directly as a SortType value.
        /// </summary>
        public void ToggleClick(int index)
        {
            if (index != (int)m_SelectSort)
            {
                m_SelectSort = (SortType)index;
                RefreshCharGird();
                RefreshCharSelectItem();
                RefreshNewMask();
            }
        }

        /// <summary>
        /// Needs server time unless a tutorial is running; otherwise it shows the needs-network
        /// message. The level-up panel is given OpenCharSystemPanel as its callback.
        /// </summary>
        public void OnLvUpSystemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<TimeManager>.Instance.HadServerTime() || Singleton<GameUIManager>.Instance.InTutorial)
            {
                ChangePanelDirect(UIPanelType.LvUpSystemPanel, () =>
                {
                    Singleton<GameUIManager>.Instance.OpenLvUpSystemPanel(Singleton<GameUIManager>.Instance.OpenCharSystemPanel);
                });
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }

        public void OnQAButtonClick()
        {
            m_LvQAPanel.ShowPanel(UIPanelType.None, true);
        }

        /// <summary>
        /// Releasing either button stops rolling. For example, holding left and then releasing
        /// right stops the turn.
        /// </summary>
        public void CharLeftRoll(bool isOn)
        {
            m_IsInRoll = isOn;
            if (isOn)
            {
                m_RollAngle = m_CharRollAngle;
            }
        }

        public void CharRightRoll(bool isOn)
        {
            m_IsInRoll = isOn;
            if (isOn)
            {
                m_RollAngle = -m_CharRollAngle;
            }
        }

        /// <summary>
        /// Drag input is ignored; rotation comes only from the roll buttons.
        /// </summary>
        public void OnDrag(Vector2 delta) { }

        /// <summary>
        /// Any child index plays the attack action on the preview.
        /// </summary>
        public void OnChildClick(int Index)
        {
            m_Char.TriggerAction(Battle.CharActionType.Attack);
        }

        public void OnDragEnd(Vector2 delta) { }
    }
}
