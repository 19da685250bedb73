/*
 * Shows every usable character, owned or not, in a horizontal carousel and lets the player
 * compound an unowned character from its pieces. InitPanelWithOutArg resets state, builds and
 * sorts m_CharacterData, spawns one CharSystemShowItem per entry at i * m_ItemWidth, fills the
 * bottom area, then sets m_InitOk so Update starts. Drag input feeds m_CurrentSpeed, and Update
 * turns it into m_RollAngle with damping, overscroll bounce-back and snapping, which sets
 * m_CurrentIndex. m_CharacterData and m_CharItem share indices, and m_CurrentIndex selects into
 * both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class CharStorePanel : UIPanelBase, IDragPanel, IToggleManager, IUISystemManager
    {
        /// <summary>
        /// Values match the toggle indices passed to ToggleClick: 0 shows character info and 1
        /// shows the equipment preview.
        /// </summary>
        public enum CharStoreToggleType
        {
            CharInfo = 0,
            PreView = 1,
        }

        private List<StoreCharacterData> m_CharacterData = new List<StoreCharacterData>();
        public Image m_PieceIcon;
        public Slider m_PieceSlider;
        public Text m_PieceSliderText;
        public Text m_CharName;
        public Text m_ButtonText;
        private int m_CurrentIndex;
        /// <summary>
        /// -1 means no preview has been built yet, which forces the first preview refresh after
        /// ClearData.
        /// </summary>
        private int m_LastCurrentIndex = -1;
        /// <summary>
        /// Stays false until setup is complete, which keeps Update idle in the meantime.
        /// </summary>
        private bool m_InitOk;
        private CharStoreToggleType m_SelectType = CharStoreToggleType.CharInfo;
        public GameObject m_ButtonObj;
        public GameObject m_HadGetObj;
        public GameObject m_PieceObj;
        public GameObject m_CanCompoundFX;

        public DragPanel m_DragPanel;
        

        /// <summary>
        /// 角色界面新加的属性
        /// </summary>
        public GameObject m_CharInfoObj;
        public GameObject m_PreViewObj;
        public UGUI_Gird m_PreViewGird;
        public ToggleManager m_ToggleManager;
        public CharBlockTypeInfoPart m_BlockTypePart;
        public CharInfoPart m_CharInfoPart;
        public SkillInfoPanel m_CharSkillPart;


        /// <summary>
        /// 角色界面左右滑动界面
        /// </summary>
        public RectTransform m_CharRollRoot;
        public GameObject m_CharRoot;
        public GameObject m_CharPrefab;
        public int m_RollSpeed = 1;
        public float m_ItemWidth;
        /// <summary>
        /// Damping rates for m_CurrentSpeed per second: the normal rate applies inside the range,
        /// the limit rate while still pushing past an edge, and the auto rate while bouncing back.
        /// </summary>
        public float m_NormalRollRATIO = 5f;
        public float m_LimitRollRATIO = 15f;
        /// <summary>
        /// How far, in the same units as m_RollAngle, the carousel may be dragged past either end.
        /// </summary>
        public float m_LimitAngle = 20f;
        public float m_AutoRollRATIO;
        public float m_AutoRollSpeed = 100f;
        public float m_RollOffset = 20f;
        /// <summary>
        /// Below this absolute speed the carousel stops coasting and snaps to the nearest item.
        /// </summary>
        public float m_DragEndSpeed = 2f;
        private bool m_InAutoRoll = false;
        private float m_CurrentSpeed = 0f;
        /// <summary>
        /// Current horizontal scroll offset. The root is placed at -m_RollAngle, and item i is
        /// centered when the offset equals i * m_ItemWidth.
        /// </summary>
        private float m_RollAngle = 0;
        private float m_RollRATIO = 0f;
        private int m_FirstCanCompoundIndex = 0;     
        private List<CharSystemShowItem> m_CharItem = new List<CharSystemShowItem>();
        /// <summary>
        /// Starts true so nothing snaps before the first drag. Dragging or overscroll clears it,
        /// and snapping sets it again.
        /// </summary>
        private bool m_AutoInCenter = true;

        public GameCharacterData m_CurrentCharacterData
        {
            get
            {
                // Returns null for characters the player does not own, and requires
                // m_CharacterData to be non-empty.
                GameCharacterData current = null;
                StoreCharacterData data = m_CharacterData[m_CurrentIndex];
                if (data != null && data.m_HadCharacter)
                {
                    current = data.m_Data;
                }
                return current;
            }
        }

        private float LimitMaxAngle
        {
            get
            {
                // Scroll offset of the last item; with 5 characters and m_ItemWidth 300 it is
                // 1200.
                return (m_CharacterData.Count - 1) * m_ItemWidth;
            }
        }

        public void OnClick()
        {
            
        }

        public void OnDrag(Vector2 delta)
        {
            if (!m_InAutoRoll)
            {
                // The per-frame drag distance becomes a speed per second. It is negated so that
                // dragging left raises m_RollAngle and moves the content left. Drags are ignored
                // during bounce-back.
                m_CurrentSpeed = -delta.x / Time.deltaTime;

                m_AutoInCenter = false;
            }
        }

        public void OnDragEnd(Vector2 delta)
        {
            if (!m_InAutoRoll)
            {
                m_CurrentSpeed = -delta.x / Time.deltaTime;

                m_AutoInCenter = false;
            }
        }

        private void Update()
        {
            if (m_InitOk)
            {
                float absSpeed = Mathf.Abs(m_CurrentSpeed);
                if (absSpeed < m_DragEndSpeed && !m_AutoInCenter)
                {
                    // Integer division picks the item to the left of the offset, and the remainder
                    // rounds up past half a width. With width 300 and angle 470, 470 / 300 is 1
                    // and the remainder 170 is above 150, so item 2 is centered.
                    int center = (int)m_RollAngle / (int)m_ItemWidth;
                    float yuNum = m_RollAngle % m_ItemWidth;
                    if (yuNum > m_ItemWidth / 2)
                    {
                        center++;
                    }
                    m_CurrentSpeed = 0;

                    m_CurrentIndex = center;
                    // The tween animates the root over 0.3 s while m_RollAngle jumps to the target
                    // at once. The bottom area refreshes only when the tween completes.
                    m_CharRollRoot.DOLocalMove(new Vector3(-center * m_ItemWidth, 0, 0), 0.3f).SetEase(Ease.OutCubic).OnComplete(() =>
                    {
                        RefreshButtom();
                    });

                    m_RollAngle = center * m_ItemWidth;

                    m_AutoInCenter = true;

                }
                else
                {
                    UpdateCharRoll();
                }

                // Runs every frame after the roll step, so the visible items follow the new
                // offset.
                RefreshCharShow();
            }
        }

        private void UpdateCharRoll()
        {
            // While a finger is down and still moving, the speed stays as the drag set it.
            // Otherwise, and always during bounce-back, it decays toward 0 at m_RollRATIO per
            // second.
            bool isTouching = Input.touchCount > 0 && !m_InAutoRoll && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved);
            if (!isTouching)
            {
                m_CurrentSpeed = Mathf.Lerp(m_CurrentSpeed, 0, m_RollRATIO * Time.deltaTime);
            }

            // Past the left edge, a nearly stopped carousel (speed between -2 and 0) is pushed
            // back at m_AutoRollSpeed, while one still moving outward is braked with the limit
            // rate. A positive speed is already heading back and keeps its rate.
            if (m_RollAngle < 0)
            {

                m_InAutoRoll = true;
                m_AutoInCenter = false;
                if (m_CurrentSpeed <= 0 && m_CurrentSpeed > -2)
                {

                    m_CurrentSpeed = m_AutoRollSpeed;
                    m_RollRATIO = m_AutoRollRATIO;
                }
                else if (m_CurrentSpeed < 0)
                {
                    m_RollRATIO = m_LimitRollRATIO;
                }
            }
            else if (m_RollAngle > LimitMaxAngle)
            {

                // Mirror of the left-edge case for the right end, with the signs reversed.
                m_InAutoRoll = true;
                m_AutoInCenter = false;
                if (m_CurrentSpeed >= 0 && m_CurrentSpeed < 2)
                {
                    m_CurrentSpeed = -m_AutoRollSpeed;
                    m_RollRATIO = m_AutoRollRATIO;
                }
                else if (m_CurrentSpeed > 0)
                {
                    m_RollRATIO = m_LimitRollRATIO;
                }
            }
            else
            {

                m_RollRATIO = m_NormalRollRATIO;
            }
            float changeValue = m_CurrentSpeed * m_RollSpeed * Time.deltaTime;
            if (changeValue != 0)
            {
                // Clamps the step so the offset stays between -m_LimitAngle and LimitMaxAngle +
                // m_LimitAngle. With a max of 1200, a limit of 20, an angle of 1210 and a step of
                // 30, the step becomes 10 and the angle stops at 1220.
                if (changeValue + m_RollAngle > LimitMaxAngle + m_LimitAngle)
                {
                    changeValue = LimitMaxAngle + m_LimitAngle - m_RollAngle;
                }
                else if (changeValue + m_RollAngle < -m_LimitAngle)
                {
                    changeValue = -m_LimitAngle - m_RollAngle;
                }
                m_RollAngle += changeValue;
                m_CharRollRoot.anchoredPosition = new Vector3(-m_RollAngle, 0);
            }

            // Bounce-back ends once the offset is back inside the range. The speed is zeroed so
            // the next Update snaps to an item.
            if (m_InAutoRoll && m_RollAngle >= 0 && m_RollAngle <= LimitMaxAngle)
            {
                m_InAutoRoll = false;
                m_CurrentSpeed = 0;
            }
        }

        private void RefreshCharShow()
        {
            float angle = m_RollAngle;

            // Only the item at the rounded-up index and its two neighbours are shown. An angle of
            // 470 with width 300 gives index 2, so items 1 to 3 are shown and the rest are hidden.
            int centerIndex = Mathf.CeilToInt(angle / m_ItemWidth);
            int minIndex = centerIndex - 1 < 0 ? 0 : centerIndex - 1;
            int maxIndex = centerIndex + 1;
            for (int i = 0; i < m_CharItem.Count; i++)
            {
                if (i >= minIndex && i <= maxIndex)
                {
                    m_CharItem[i].m_Render.RenderItem.Show();
                }
                else
                {
                    m_CharItem[i].m_Render.RenderItem.HideGameObject();
                }
            }
        }

        public override void InitPanelWithOutArg()
        {
            // The order matters: data must exist before the grid, and the grid before the bottom
            // area. m_InitOk is set last so Update never runs on half-built state.
            ClearData();
            InitCharacterData();
            RefreshGrid();
            RefreshButtom();
            m_DragPanel.Init(this);
            m_ToggleManager.Init(this, 1);
            m_InitOk = true;
            ShowPanelDirect(UIPanelType.CharStorePanel);
        }

        public void ClearData()
        {
            m_InitOk = false;
            for (int i = 0; i < m_CharItem.Count; i++)
            {
                // Items are cleared here but kept; RefreshGrid destroys them later.
                m_CharItem[i].ClearData();
                m_CharItem[i].ClearEffect();
            }

            m_CharacterData.Clear();
            m_CurrentIndex = 0;
            m_LastCurrentIndex = -1;
            m_RollAngle = 0;
            m_FirstCanCompoundIndex = 0;
            m_CharRollRoot.anchoredPosition = Vector2.zero;
            m_PieceObj.SetActive(false);
            m_SelectType = CharStoreToggleType.CharInfo;
            GameUtility.AddNewMask(m_ButtonObj, false);
        }
        private void InitCharacterData()
        {
            m_CharacterData.Clear();
            List<int> allCharacter = CharacterDataManager.Instance.GetAllCanUseCharacter();
            // Id of the first unowned character, in manager order, that has enough pieces to
            // compound; 0 means none.
            int firstCanCompoundid = 0;
            for (int i = 0; i < allCharacter.Count; i++)
            {
                int id = allCharacter[i];
                StoreCharacterData data = new StoreCharacterData();        

                GameCharacterData characterData = UserDataManager.Instance.UserCharacterData.GetCharacterHad(id);
                if (characterData == null)
                {
                    data.m_Data = new GameCharacterData(id);
                    data.m_HadCharacter = false;
                    data.m_PieceData = UserDataManager.Instance.UserPackageData.GetPieceCountByCharId(id);
                    if (data.m_PieceData.Count >= data.m_PieceData.Data.GetPieceData().NeedCount && firstCanCompoundid == 0)
                    {
                        firstCanCompoundid = id;
                    }
                }
                else
                {
                    if (characterData.Data.IsHero)
                    {
                        // Owned characters get a new HeroData or GameCharacterData constructed
                        // from the owned record. Unowned ones get an empty UserItemData as their
                        // piece data.
                        data.m_Data = new HeroData(characterData as HeroData);
                    }
                    else
                    {
                        data.m_Data = new GameCharacterData(characterData);
                    }
                    data.m_HadCharacter = true;
                    data.m_PieceData = new UserItemData();
                }
                m_CharacterData.Add(data);

            }

            // The order comes from StoreCharacterData's own comparison. The compoundable
            // character's index is looked up only after sorting, because sorting moves entries.
            m_CharacterData.Sort();
            if (firstCanCompoundid != 0)
            {
                m_FirstCanCompoundIndex = m_CharacterData.FindIndex((StoreCharacterData s) => 
                {
                    return s.m_Data.DataId == firstCanCompoundid;
                });
            }
        }
        private void RefreshGrid()
        {
            // Old items are destroyed and rebuilt so the item list always matches m_CharacterData
            // one to one.
            for (int i = 0; i < m_CharItem.Count; i++)
            {
                m_CharItem[i].ClearData();
                GameObject.Destroy(m_CharItem[i].gameObject);
            }
            m_CharItem.Clear();
            for (int i = 0; i < m_CharacterData.Count; i++)
            {
                GameObject charitem = GameObject.Instantiate(m_CharPrefab);
                if (charitem != null)
                {
                    charitem.transform.SetParent(m_CharRoot.transform);
                    charitem.transform.localScale = Vector3.one;
                    RectTransform rec = charitem.transform.GetComponent<RectTransform>();
                    rec.anchoredPosition = new Vector2(i * m_ItemWidth, 0);
                    rec.sizeDelta = Vector2.zero;
                    CharSystemShowItem item = charitem.GetComponent<CharSystemShowItem>();
                    charitem.name = "item" + i.ToString();
                    // The index passed here is the one OnChildClick later receives.
                    item.Init(m_CharacterData[i].m_Data, false, this, i);
                    m_CharItem.Add(item);
                }
            }
            
            //=========================以下为自动滚动到可以合成的角色=========
            if (m_FirstCanCompoundIndex != 0)
            {
                // A compoundable character at index 0 needs no scroll, since the carousel already
                // starts there. Otherwise the offset and selection jump straight to that
                // character.
                float angle = m_FirstCanCompoundIndex * m_ItemWidth;
                m_RollAngle = angle;
                m_CharRollRoot.anchoredPosition = new Vector3(-angle, 0);
                m_CurrentIndex = m_FirstCanCompoundIndex;
            }
        }
        private void RefreshButtom()
        {
            if (m_SelectType == CharStoreToggleType.PreView)
            {
                m_CharInfoObj.SetActive(false);
                m_PreViewObj.SetActive(true);
                // The preview grid is rebuilt only when the selected character has changed since
                // the last build. Character info is redrawn on every call.
                if (m_LastCurrentIndex != m_CurrentIndex)
                {
                    m_LastCurrentIndex = m_CurrentIndex;
                    RefreshPackageShow();
                }
            }
            else
            {
                m_CharInfoObj.SetActive(true);
                m_PreViewObj.SetActive(false);
                RefreshCharInfo();
            }
        }
        private void RefreshCharInfo()
        {
            RefreshSelect();
            StoreCharacterData data = m_CharacterData[m_CurrentIndex];
            if (data != null)
            {
                AudioManager.Instance.PlayCharSound(data.m_Data.Data.GetIdleSound());                
                if (data.m_HadCharacter == true)
                {
                    m_PieceObj.SetActive(false);
                }
                else
                {
                    m_PieceObj.SetActive(true);
                    // Progress is capped at 1 and shows full when no pieces are needed. 7 of 10
                    // gives 0.7, and 12 of 10 gives 1 with the text "12/10".
                    int count = (int)data.m_PieceData.Count;
                    int targetCount = data.m_PieceData.Data.GetPieceData().NeedCount;
                    if (targetCount > 0)
                    {
                        float value = count / (float)targetCount;
                        value = value > 1 ? 1 : value;
                        m_PieceSlider.value = value;
                    }
                    else
                    {
                        m_PieceSlider.value = 1;
                    }
                    m_PieceSliderText.text = String.Format("{0}/{1}", count, targetCount);
                }
                m_CharName.text = data.m_Data.Data.Name;
                m_BlockTypePart.Init(data.m_Data);
                m_CharInfoPart.Init(data.m_Data);
                m_CharSkillPart.Init(data.m_Data);
                // Button state: an owned character hides the button; enough pieces offers
                // compounding with a new-item mask; otherwise the button offers collecting without
                // the mask.
                if (data.m_HadCharacter)
                {
                    m_HadGetObj.SetActive(true);
                    m_ButtonObj.SetActive(false);
                    m_ButtonText.text = GameUtility.GetString(StringType.CharStore_CharHad);
                }
                else if (data.m_PieceData.Count >= data.m_PieceData.Data.GetPieceData().NeedCount)
                {
                    m_HadGetObj.SetActive(false);
                    m_ButtonObj.SetActive(true);
                    m_ButtonText.text = GameUtility.GetString(StringType.ItemInfo_Compundable);
                    GameUtility.AddNewMask(m_ButtonObj, true);
                }
                else
                {
                    m_HadGetObj.SetActive(false);
                    m_ButtonObj.SetActive(true);
                    m_ButtonText.text = GameUtility.GetString(StringType.ItemInfo_Collect);
                    GameUtility.AddNewMask(m_ButtonObj, false);
                }

            }
            
        }
        private void RefreshPackageShow()
        {
            GameCharacterData data = m_CharacterData[m_CurrentIndex].m_Data;
            if (data != null)
            {
                // Lists the equipment this character can use, wraps each item with EquipState.None
                // and sorts them before adding them to the grid with OnPreviewItemClick as the
                // click handler.
                List<ItemData> equipList = ItemDataManager.Instance.GetEquipUserCanUseByCharId((int)data.DataId);
                List<EquipItemData> datalist = new List<EquipItemData>();

                for (int i = 0; i < equipList.Count; i++)
                {
                    datalist.Add(new EquipItemData(equipList[i], EquipState.None));
                }
                datalist.Sort();
                m_PreViewGird.ClearData(true);
                for (int i = 0; i < datalist.Count; i++)
                {
                    m_PreViewGird.AddData(new PackageItemData(datalist[i], OnPreviewItemClick));

                }
                GameUIManager.Instance.AddNullItemToGird(m_PreViewGird, 12);
                m_PreViewGird.Validate();
                // Selection marks are applied after Validate so they act on the rebuilt grid
                // items.
                RefreshPreviewSelect();
            }
        }
        private void OnPreviewItemClick(EquipItemData Equipdata)
        {
            GameCharacterData characterdata = m_CharacterData[m_CurrentIndex].m_Data;
            if (characterdata != null)
            {
                bool Weaponchanged = false;
                // Only Weapon and Equipment items act, and only when they differ from what the
                // character already has. The new id is written to the panel's character data, the
                // carousel item is re-initialised to show it, and the marks are redrawn.
                if (Equipdata.ItemData.ItemType == ItemType.Weapon && Equipdata.ItemData.Id != characterdata.WeaponId)
                {
                    Weaponchanged = true;
                    characterdata.WeaponId = Equipdata.ItemData.Id;
                }
                else if (Equipdata.ItemData.ItemType == ItemType.Equipment && Equipdata.ItemData.Id != characterdata.EquipId)
                {
                    Weaponchanged = true;
                    characterdata.EquipId = Equipdata.ItemData.Id;
                }
                if (Weaponchanged)
                {
                    CharSystemShowItem item = GetNowCurrentChar ();
                    if (item != null)
                    {
                        item.Init (characterdata, false, this, m_CurrentIndex);
                    }
                    RefreshPreviewSelect();
                }
            }
        }
        private void RefreshPreviewSelect()
        {
            GameCharacterData characterdata = m_CharacterData[m_CurrentIndex].m_Data;
            if (characterdata != null)
            {
                for (int i = 0; i < m_PreViewGird.Items.Count; i++)
                {
                    PackageItem packageitem = m_PreViewGird.Items[i] as PackageItem;
                    // Grid entries with item id 0 are skipped and keep their current marks. Other
                    // entries are marked when they match the character's weapon or equipment.
                    if (packageitem.Data.Data.ItemData.Id != 0)
                    {
                        ItemData weapondata = characterdata.GetWeaponData();
                        ItemData equipdata = characterdata.GetEquipData();
                        if ((weapondata != null && packageitem.Data.Data.ItemData.Id == weapondata.Id) || (equipdata != null && packageitem.Data.Data.ItemData.Id == equipdata.Id))
                        {
                            packageitem.SelectItem(true);
                            packageitem.SetPreView(true);
                        }
                        else
                        {
                            packageitem.SelectItem(false);
                            packageitem.SetPreView(false);
                        }
                    }
                }
            }
        }

        public void RefreshSelect()
        {
            // Only the item at m_CurrentIndex is selected; every other spawned item is deselected.
            for (int i = 0; i < m_CharItem.Count; i++)
            {
                if (i < m_CharacterData.Count)
                {
                    if (i == m_CurrentIndex)
                    {
                        m_CharItem[i].SelectChar(true);
                    }
                    else
                    {
                        m_CharItem[i].SelectChar(false);
                    }
                }
            }
        }

        public CharSystemShowItem GetNowCurrentChar()
        {
            CharSystemShowItem item = null;
            // Returns null when the index lies beyond the spawned items.
            if (m_CurrentIndex < m_CharItem.Count)
            {
                item = m_CharItem[m_CurrentIndex];
            }
            return item;
        }
        public void ToggleClick(int index)
        {
            // Clicking the toggle that is already selected does nothing.
            if ((int)m_SelectType != index)
            {
                m_SelectType = (CharStoreToggleType)index;
                RefreshButtom();
            }
        }
        public void OnButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            StoreCharacterData data = m_CharacterData[m_CurrentIndex];
            if (data != null)
            {
                PieceData pdata = data.m_PieceData.Data.GetPieceData();
                // An owned character does nothing here. With enough pieces, a confirmation box
                // shows the cash cost and the name and calls TryCompoundCharacter on confirm;
                // otherwise the quick-gain panel opens for the piece item.
                if (!data.m_HadCharacter)
                {
                    if (data.m_PieceData.Count >= pdata.NeedCount)
                    {
                        string tipstring = string.Format(GameUtility.GetString(StringType.CompoundPiece_CharAskString), pdata.NeedCash, data.m_Data.Data.Name);
                        GameUIManager.Instance.OpenConBox(tipstring, TryCompoundCharacter);
                    }
                    else
                    {
                        GameUIManager.Instance.OpenQuickGainPanel(data.m_PieceData.ItemId, UIPanelType.CharStorePanel);
                    }
                }
            }
        }
        private void TryCompoundCharacter()
        {
            StoreCharacterData data = m_CharacterData[m_CurrentIndex];
            if (data != null)
            {
                PieceData pdata = data.m_PieceData.Data.GetPieceData();
                int NeedPiece = pdata.NeedCount;
                // The conditions are checked again because this method runs later, from the
                // confirmation box.
                if (!data.m_HadCharacter && data.m_PieceData.Count >= NeedPiece)
                {
                    // Cash is checked first, and pieces are used only when the cash suffices. If
                    // either check fails, including UseItem returning false, the cash-not-enough
                    // panel opens. Cash is deducted after the pieces are used, and only when the
                    // cost is above 0.
                    if (UserDataManager.Instance.UserCurrencyData.Cash >= pdata.NeedCash && UserDataManager.Instance.UserPackageData.UseItem(data.m_PieceData.ItemId, NeedPiece))
                    {
                        if (pdata.NeedCash > 0)
                        {
                            UserDataManager.Instance.AddCash(-pdata.NeedCash);
                        }
                        ItemData chardata = ItemDataManager.Instance.GetData(pdata.CompoundItemId);
                        if (chardata.IsNewNotice == true)
                        {
                            if (chardata.ItemType == ItemType.Character || chardata.ItemType == ItemType.Weapon || chardata.ItemType == ItemType.Equipment)
                            {
                                GameUIManager.Instance.OpenNewChar(chardata, null);
                            }
                        }
                        UserDataManager.Instance.AddItem(pdata.CompoundItemId);
                        GameUIManager.Instance.CloseConBox();
                        // Marks the entry as owned so RefreshButtom shows the owned state. m_Data
                        // stays the entry that was built from the id.
                        data.m_HadCharacter = true;
                        RefreshButtom();
                        //=========================Analysis 合成角色|装备========
                        GameAnalysisManager.Instance.SendCompoundItemEvent(chardata.Id, pdata.NeedCash);
                    }
                    else
                    {
                        GameUIManager.Instance.OpenCashNotEnoughPanel(OpenConxBoxType.CompoundItem);
                    }
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.CompoundPiece_PieceNotEnough);
                }
            }
        }
        public void OnChildClick(int Index)
        {
            // Plays the attack action on the tapped carousel item.
            m_CharItem[Index].TriggerAction(Battle.CharActionType.Attack);
        }

        #region ==================A_按钮点击方法
        public override void OnExitButtonClick()
        {
            // Clears state before closing so the next opening starts from fresh data.
            ClearData();
            AudioManager.Instance.PlayButtonClick();
            ClosePanelDirect();
        }
        protected override void DoSomethingAfterCloseAnim()
        {
        }
        public void OnHonoreButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            // Here the clearing runs in the callback of the panel change instead of before it.
            ChangePanelDirect(UIPanelType.TaskPanel, ()=>
            {
                ClearData();
            });
        }

        #endregion
    }
}
