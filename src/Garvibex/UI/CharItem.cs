/*
 * A draggable list entry for one character in a battle-selection list, plus the data record it
 * displays. InitItem swaps in a CharItemData and redraws only when the entry's identity or battle
 * state changed; Refresh fills the name, attack value, icons, skill panel and equipment panel.
 * Clicking the battle button fires a WorldBSOnBattleClick event with the entry's index, after
 * checking team capacity and block-type clashes that arrive through the WorldBSToggleEnable event.
 * CharItemData also defines the sort order: on-battle characters come first, then characters by
 * ascending DataId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class CharItem : DragItem
    {
        public Image m_CharImage;
        public Text m_CharName;
        public Image m_CharAtkType;
        public Text m_Atk;
        public SkillInfoPanel m_SkillInfo;
        public EquipInfoPanel m_EquipInfo;
        public Image m_SelectImage;
        public GameObject m_OffBattleButton;
        public GameObject m_OnBattleButton;

        private CharItemData m_data;
        /// <summary>
        /// Starts true, so until Refresh or a toggle-enable event supplies the real state, trying
        /// to put this character on battle shows the battle-full message.
        /// </summary>
        private bool m_BattleIsFull = true;
        /// <summary>
        /// Block types already on battle, replaced as a whole by ChangeToggleEnable. The list
        /// instance from the event argument is kept, not copied.
        /// </summary>
        private List<BlockType> m_OnBattleType = new List<BlockType>();

        private void Awake()
        {
            // Subscribes for the item's whole lifetime; OnDestroy removes the handler again.
            RegisterEvent();
        }

        private void OnDestroy()
        {
            UnRegisterEvent();
        }

        public void RegisterEvent()
        {
            EventSystem.Instance.WorldBSToggleEnableHandler += ChangeToggleEnable;
        }

        public void UnRegisterEvent()
        {
            // Guards the unsubscribe for the case where EventSystem.Instance is null.
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.WorldBSToggleEnableHandler -= ChangeToggleEnable;
            }
        }

        public override void ClearData()
        {
            // Resets the item to the same defaults as a new one, so a recycled item has no data
            // and treats the battle as full.
            m_BattleIsFull = true;
            m_data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            CharItemData charitemdata = (CharItemData)data;
            // Redraws only when there is no current data, or when the DataId, Index or IsOnBattle
            // differ. A change in other fields alone, such as BattleIsFull or HadNewMask, leaves
            // the item as it was.
            if (m_data == null || (m_data != null && (m_data.Data.DataId != charitemdata.Data.DataId || m_data.Index != charitemdata.Index || m_data.IsOnBattle != charitemdata.IsOnBattle)))
            {
                m_data = charitemdata;
                Refresh();
            }
        }
        public override void Refresh()
        {
            if (m_data != null)
            {
                m_BattleIsFull = m_data.BattleIsFull;
                m_CharName.text = m_data.Data.Data.Name;
                // Both battle buttons are hidden first, and only the non-hero branch shows one
                // again, so heroes never show a battle button.
                m_OnBattleButton.SetActive(false);
                m_OffBattleButton.SetActive(false);
                if (m_data.Data.Data.IsHero)
                {
                    HeroData heroData = (HeroData)m_data.Data;
                    m_Atk.text = GameUtility.GetHeroNormalAtkValue(heroData).ToString();
                    // Heroes use the hero attack formula and hide the attack-type icon; other
                    // characters show the icon for their weapon's block type.
                    m_CharAtkType.enabled = false;
                }
                else
                {

                    m_Atk.text = GameUtility.GetCharacterNormalAtkValue(m_data.Data).ToString();
                    m_CharAtkType.enabled = true;
                    m_CharAtkType.sprite = GameUtility.GetBlockTypeSpriteName(m_data.Data.GetWeaponBlockType());
                    if (m_data.IsOnBattle)
                    {
                        m_OffBattleButton.SetActive(true);
                    }
                    else
                    {
                        m_OnBattleButton.SetActive(true);
                    }
                }
                m_CharImage.sprite = SpriteUtility.GetSprite(m_data.Data.Data.ProfileName);
                m_SkillInfo.Init(m_data.Data);
                m_EquipInfo.Init(m_data.Data.GetEquipData());
                m_SelectImage.enabled = m_data.IsOnBattle;
                // The new-item mask is attached to the on-battle button, not to the whole item.
                GameUtility.AddNewMask(m_OnBattleButton, m_data.HadNewMask);
            }
        }

        public void OnBattleButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            // Taking a character off battle is always allowed. Putting one on is refused when the
            // battle is full, or when an on-battle character already has the same weapon block
            // type, and each refusal shows its own message.
            if (m_data.IsOnBattle)
            {
                WorldBSOnBattleClickArg arg = new WorldBSOnBattleClickArg();
                arg.isOn = false;
                arg.index = m_data.Index;
                EventSystem.Instance.FireWorldBSOnBattleClickEvent(this, arg);
            }
            else
            {
                BlockType type = m_data.Data.GetWeaponBlockType();
                if (m_BattleIsFull)
                {
                    GameUIManager.Instance.ShowMessage(StringType.BattleIsFull);
                }
                else if (m_OnBattleType.Contains(type))
                {
                    GameUIManager.Instance.ShowMessage(StringType.SameBlockType);
                }
                else
                {
                    WorldBSOnBattleClickArg arg = new WorldBSOnBattleClickArg();
                    arg.isOn = true;
                    arg.index = m_data.Index;
                    EventSystem.Instance.FireWorldBSOnBattleClickEvent(this, arg);
                }
            }
        }

        public void ChangeToggleEnable(object obj, WorldBSToggleEnableArg arg)
        {
            // Handler for the WorldBSToggleEnable event; it keeps capacity and on-battle types
            // current for the next click without redrawing the item.
            m_BattleIsFull = arg.isOnBattleFull;
            m_OnBattleType = arg.OnBattleBlockType;

        }


    }
    /// <summary>
    /// Row data for one character: the character itself, cached skill and equipment descriptions,
    /// battle state, list index and a new-item flag.
    /// </summary>
    public class CharItemData : IComparable, IDragItemData
    {
        private GameCharacterData m_Data;
        private string m_CharSkillInfo;
        private string m_EquipInfo;
        private bool m_IsOnBattle;
        private int m_Index;
        private bool m_BattleIsFull;
        private bool m_HadNewMask;
        public CharItemData(GameCharacterData data, bool isOnBattle, bool battleisfull)
        {
            m_Data = data;
            m_IsOnBattle = isOnBattle;
            m_BattleIsFull = battleisfull;
            // Skill text is looked up only when the character has a weapon, and equipment text
            // only when it has equipment; otherwise each stays null.
            if (data.GetWeaponData() != null)
            {
                int skillid = data.GetWeaponSkillOrAtkSkillId();
                m_CharSkillInfo = SkillDataManager.Instance.GetSafeData(skillid).SkillDes;
            }
            if (data.GetEquipData() != null)
            {
                m_EquipInfo = data.GetEquipData().ItemDes;
            }


            // The index is not set here and stays 0 until SetIndex is called.
            m_HadNewMask = false;
        }
        public GameCharacterData Data
        {
            get
            {
                return m_Data;
            }
        }
        public string CharSkillInfo
        {
            get
            {
                return m_CharSkillInfo;
            }
        }
        public string EquipInfo
        {
            get
            {
                return m_EquipInfo;
            }
        }
        public bool IsOnBattle
        {
            get
            {
                return m_IsOnBattle;
            }
            set
            {
                m_IsOnBattle = value;
            }
        }
        public int Index
        {
            get
            {
                return m_Index;
            }
        }
        public bool BattleIsFull
        {
            get
            {
                return m_BattleIsFull;
            }
        }

        public bool HadNewMask
        {
            get
            {
                return m_HadNewMask;
            }
        }
        public void SetIndex(int index)
        {
            m_Index = index;
        }
        public void SetNewMask(bool ismask)
        {
            m_HadNewMask = ismask;
        }
        /// <summary>
        /// Sort key made from the negated DataId, plus 10000 when the character is on battle. For
        /// DataId 3 on battle the key is 9997; for DataId 1 off battle it is -1.
        /// </summary>
        public int GetCompareValue()
        {
            int value = -(int)m_Data.DataId;
            if (m_IsOnBattle)
            {
                value += 10000;
            }
            return value;
        }
        /// <summary>
        /// Returns the other key minus this key, so larger keys sort first. With the keys above,
        /// A.CompareTo(B) is -1 - 9997 = -9998, so the on-battle A comes first. obj must be a
        /// CharItemData.
        /// </summary>
        public int CompareTo(object obj)
        {
            int value = 0;
            CharItemData charData = obj as CharItemData;
            value = charData.GetCompareValue() - GetCompareValue();
            return value;
        }
    }
}
