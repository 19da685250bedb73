/*
 * Lets the player choose up to four characters for battle from the saved roster, and shows them in
 * a filtered grid plus a row of display slots. InitPanel copies the saved lineup into a fixed
 * four-slot array and the rest of the roster into a bench list, then RefreshAll rebuilds the grid,
 * the slot displays and the toggle state. Clicks on grid rows arrive through the
 * WorldBSOnBattleClickHandler event, move a character between the array and the bench, and set a
 * dirty flag. Nothing is written back until the panel exits; SaveUserData then stores both lists
 * and writes the character file only if something changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PelviRio;
using PelviRio.UI;
using UnityEngine.UI;
using Garvibex.Battle;

namespace Garvibex.UI
{
    public class BattleSystemPanel : UIPanelBase, IToggleManager, INeedSaveDataUI, IUISystemManager
    {
        public UGUI_Gird m_Gird;
        public ToggleManager m_ToggleManager;

        public List<CharSystemShowItem> m_CharShowList = new List<CharSystemShowItem>();
        public Text m_NoItem;

        /// <summary>
        /// Bench: characters not in the lineup. InitPanel appends to it from saved data, and battle
        /// clicks move entries between it and m_OnBattleChar.
        /// </summary>
        List<GameCharacterData> m_OffBattleChar = new List<GameCharacterData>();
        /// <summary>
        /// Battle lineup by slot, where null marks an empty slot. Its length of four bounds every
        /// slot loop in this class.
        /// </summary>
        GameCharacterData[] m_OnBattleChar = new GameCharacterData[4];
        /// <summary>
        /// Grid rows for the current filter, rebuilt by ToggleClick. After RefreshGird sorts them,
        /// the event's arg.index indexes into this list.
        /// </summary>
        List<CharItemData> m_ScorllViewShowData = new List<CharItemData>();

        /// <summary>
        /// Set by every lineup change. SaveUserData writes only while this is true.
        /// </summary>
        bool m_IsDirty = false;

        /// <summary>
        /// Current filter. ToggleClick ignores a request equal to it, which is why SortScrollView
        /// sets it to None before reapplying it.
        /// </summary>
        SortType m_SelectSort = SortType.All;

        #region Mono
        /// <summary>
        /// Subscribes for the panel's lifetime. OnDestroy removes the same handler so the event
        /// source stops calling a destroyed panel.
        /// </summary>
        void Start()
        {
            RegisterEvent();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }
        #endregion

        #region EventSystem
        public void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.WorldBSOnBattleClickHandler += OnBattleButtonClick;
        }

        public void UnRegisterEvent()
        {
            // The event singleton may already be gone during teardown, and in that case the
            // unsubscribe is skipped.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.WorldBSOnBattleClickHandler -= OnBattleButtonClick;
            }
        }
        #endregion

        #region interface
        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // Saving and resetting run in the close callback, after the panel has closed.
            TryClosePanelWithNoAlpha(new Callback(OnExit));
        }

        void OnExit()
        {
            SaveUserData();
            ClearData();
        }
        #endregion

        #region SaveData
        public void SaveUserData()
        {
            if (m_IsDirty)
            {
                // The flag is cleared before writing, so a second exit with no further changes
                // does no write.
                m_IsDirty = false;
                Singleton<UserDataManager>.Instance.UserCharacterData.SaveAllOnBattleCharacter(m_OnBattleChar);
                Singleton<UserDataManager>.Instance.UserCharacterData.SetOffBattleCharacter(m_OffBattleChar);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);

                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.OnBattle);
            }
        }
        #endregion

        #region UI
        public void InitPanel()
        {
            // Clears anything left from a previous opening. The bench list is appended to below,
            // so skipping this would duplicate entries.
            ClearData();

            List<GameCharacterData> OnBattleList = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            m_OffBattleChar.AddRange(Singleton<UserDataManager>.Instance.UserCharacterData.OffBattleCharacter);

            // Example: a saved lineup of three fills slots 0–2 and nulls slot 3. Entries past the
            // fourth are not copied.
            for (int i = 0; i < m_OnBattleChar.Length; ++i)
            {
                if (i < OnBattleList.Count)
                {
                    m_OnBattleChar[i] = OnBattleList[i];
                }
                else
                {
                    m_OnBattleChar[i] = null;
                }
            }
            RefreshAll();
        }

        void ClearData()
        {
            for (int i = 0; i < m_CharShowList.Count; ++i)
            {
                m_CharShowList[i].ClearData();
            }
            m_OffBattleChar.Clear();
            m_ScorllViewShowData.Clear();
            // The next opening starts unfiltered.
            m_SelectSort = SortType.All;
            m_Gird.ClearItem();
        }

        void RefreshCharShow()
        {
            // Each slot's display mirrors m_OnBattleChar at the same index. Init and the selection
            // highlight run only when the item holds different data from its slot.
            ClearCharShow();
            for (int i = 0; i < m_OnBattleChar.Length; ++i)
            {
                if (m_OnBattleChar[i] != null)
                {
                    m_CharShowList[i].Show();
                    if (m_CharShowList[i].Data != m_OnBattleChar[i])
                    {
                        m_CharShowList[i].Init(m_OnBattleChar[i], true, this, i);
                        m_CharShowList[i].SelectChar(true);
                    }
                }
                else
                {
                    m_CharShowList[i].Hide();
                }
            }
        }

        /// <summary>
        /// Reveals the first hidden display item and binds it to the lineup entry at that same
        /// index. The Show action is fired one frame later through the timer, and the index is
        /// copied into tempIndex so the closure keeps this iteration's value.
        /// </summary>
        void AddCharShow(GameCharacterData data)
        {
            for (int i = 0; i < m_CharShowList.Count; ++i)
            {
                if (!m_CharShowList[i].gameObject.activeSelf)
                {
                    m_CharShowList[i].Show();
                    if (m_CharShowList[i].Data != m_OnBattleChar[i])
                    {
                        m_CharShowList[i].Init(m_OnBattleChar[i], true, this, i);
                        m_CharShowList[i].SelectChar(true);
                    }
                    int tempIndex = i;
                    Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
                    {
                        m_CharShowList[tempIndex].TriggerAction(CharActionType.Show);
                    });
                    break;
                }
            }
        }

        void RemoveCharShow()
        { 
        }

        void RefreshGird()
        {
            // Sorts with CharItemData's own ordering, then stores each row's sorted position on
            // it, so rows and arg.index agree.
            m_ScorllViewShowData.Sort();

            for (int i = 0; i < m_ScorllViewShowData.Count; ++i)
            {
                m_ScorllViewShowData[i].SetIndex(i);
            }
            RefreshNewMask();

            // The grid is cleared and refilled in full, then Validate applies it. The empty label
            // shows when no row matched the filter.
            m_Gird.ClearData(true);
            for (int i = 0; i < m_ScorllViewShowData.Count; ++i)
            {
                m_Gird.AddData(m_ScorllViewShowData[i]);
            }
            m_Gird.Validate();

            bool noData = m_Gird.DataCount == 0;
            m_NoItem.enabled = noData;
        }

        /// <summary>
        /// Highlights at most one row, and only while the lineup has a free slot and the bench is
        /// non-empty. The row chosen is the first in sorted order whose character could join
        /// without a block-type clash; every other row has its mask turned off.
        /// </summary>
        void RefreshNewMask()
        {
            bool canShowNewMask = IsOnBattleHadNewMask();
            for (int i = 0; i < m_ScorllViewShowData.Count; ++i)
            {
                if (canShowNewMask && IsOnBattleNoSameBlockType(m_ScorllViewShowData[i].Data))
                {
                    canShowNewMask = false;
                    m_ScorllViewShowData[i].SetNewMask(true);
                }
                else
                {
                    m_ScorllViewShowData[i].SetNewMask(false);
                }
            }

        }

        /// <summary>
        /// Broadcasts whether the lineup is full and which weapon block types it already holds,
        /// skipping None.
        /// </summary>
        void RefreshToggle()
        {
            bool isOnBattleFull = IsOnBattleFull();
            WorldBSToggleEnableArg arg = new WorldBSToggleEnableArg();
            arg.isOnBattleFull = isOnBattleFull;
            for (int i = 0; i < m_OnBattleChar.Length; ++i)
            {
                if (m_OnBattleChar[i] != null)
                {
                    BlockType type = m_OnBattleChar[i].GetWeaponBlockType();
                    if (type != BlockType.None)
                    {
                        arg.OnBattleBlockType.Add(type);
                    }
                }
            }
            Singleton<EventSystem>.Instance.FireWorldBSToggleEnableEvent(this, arg);
        }

        /// <summary>
        /// Full rebuild used on opening. RefreshNowToggle below does the same minus the
        /// toggle-manager init and the slot displays, and is used after a single change.
        /// </summary>
        void RefreshAll()
        {
            m_ToggleManager.Init(this, 1);
            SortScrollView();
            RefreshGird();
            RefreshCharShow();
            RefreshToggle();
        }

        void RefreshNowToggle()
        {
            SortScrollView();
            RefreshGird();
            RefreshToggle();
        }

        void ClearCharShow()
        {
            for (int i = 0; i < m_CharShowList.Count; ++i)
            {
                m_CharShowList[i].ClearData();
            }
        }

        void SortScrollView()
        {
            // Resetting to None forces ToggleClick past its same-filter check, so the current
            // filter is reapplied to the changed lists. Example: with Red selected, temp holds
            // Red, m_SelectSort becomes None, and ToggleClick(Red) rebuilds the rows.
            int temp = (int)m_SelectSort;
            m_SelectSort = SortType.None;
            ToggleClick(temp);
        }
        #endregion

        #region Toggle
        /// <summary>
        /// Rebuilds the grid rows for a filter. A block type of None means no filter; otherwise
        /// only characters whose weapon block type matches are listed. Lineup members come first,
        /// flagged as on battle, then bench members. Both lineup loops start at slot 1, so slot 0's
        /// character is not listed. Each row also receives whether the lineup is full.
        /// </summary>
        public void ToggleClick(int type)
        {
            if (type != (int)m_SelectSort)
            {
                m_SelectSort = (SortType)type;
                int blockType = GetBlockTypeBySortType(m_SelectSort);
                m_ScorllViewShowData.Clear();
                if (blockType == (int)BlockType.None)
                {
                    for (int i = 1; i < m_OnBattleChar.Length; ++i)
                    {
                        if (m_OnBattleChar[i] != null)
                        {
                            m_ScorllViewShowData.Add(new CharItemData(m_OnBattleChar[i], true, IsOnBattleFull()));
                        }
                    }

                    for (int i = 0; i < m_OffBattleChar.Count; ++i)
                    {
                        m_ScorllViewShowData.Add(new CharItemData(m_OffBattleChar[i], false, IsOnBattleFull()));
                    }
                }
                else 
                { 
                    BlockType type1 = (BlockType)blockType;
                    for (int i = 1; i < m_OnBattleChar.Length; ++i)
                    {
                        if (m_OnBattleChar[i] != null && m_OnBattleChar[i].GetWeaponBlockType() == type1)
                        {
                            m_ScorllViewShowData.Add(new CharItemData(m_OnBattleChar[i], true, IsOnBattleFull()));
                        }
                    }

                    for (int i = 0; i < m_OffBattleChar.Count; ++i)
                    {
                        if (m_OffBattleChar[i].GetWeaponBlockType() == type1)
                        {
                            m_ScorllViewShowData.Add(new CharItemData(m_OffBattleChar[i], false, IsOnBattleFull()));
                        }
                    }
                }
                RefreshGird();
            }
        }
        #endregion

        #region BattleButton
        /// <summary>
        /// arg.index refers to the sorted grid rows. Turning a row on places its character in the
        /// lineup only when there is room and no member from slot 1 onward shares its weapon block
        /// type; a clash shows a message instead. Turning a row off returns the character to the
        /// bench and compacts the lineup.
        /// </summary>
        void OnBattleButtonClick(object obj, WorldBSOnBattleClickArg arg)
        {
            if (arg.index < m_ScorllViewShowData.Count)
            {
                if (arg.isOn && !IsOnBattleFull())
                {
                    GameCharacterData data = m_ScorllViewShowData[arg.index].Data;
                    if (IsOnBattleNoSameBlockType(data))
                    {
                        int lastEmptyIndex = GetLastEmptyIndex();
                        // Only slots 1–3 are assigned here. The index is -1 when the lineup is
                        // full and 0 when slot 0 is the lowest empty slot, and both cases leave
                        // the array unchanged.
                        if (lastEmptyIndex > 0 && data != null)
                        {
                            m_OnBattleChar[lastEmptyIndex] = data;
                        }
                        RemoveFromOffBattleList(data);

                        // Rows are rebuilt before the new slot is shown, so the grid reflects the
                        // changed lineup and bench.
                        RefreshNowToggle();
                        AddCharShow(data);
                        m_IsDirty = true;
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.ShowMessage(StringType.SameBlockType);
                    }
                }
                else if (!arg.isOn)
                {
                    GameCharacterData data = m_ScorllViewShowData[arg.index].Data;
                    m_OffBattleChar.Add(data);
                    RemoveFromOnBattleList(data);
                    // Example: removing the character in slot 1 of [A, B, C, D] leaves [A, null,
                    // C, D]. Compaction turns that into [A, C, D, null] before RefreshCharShow
                    // rebinds the displays.
                    SortOnBattleList();
                    RefreshNowToggle();
                    RefreshCharShow();
                    m_IsDirty = true;
                }
            }
        }

        void RemoveFromOffBattleList(GameCharacterData data)
        {
            m_OffBattleChar.Remove(data);
        }

        /// <summary>
        /// Matches by DataId rather than by reference, and clears only the first matching slot.
        /// </summary>
        void RemoveFromOnBattleList(GameCharacterData data)
        {
            for (int i = 0; i < m_OnBattleChar.Length; ++i)
            {
                if (m_OnBattleChar[i] != null && m_OnBattleChar[i].DataId == data.DataId)
                {
                    m_OnBattleChar[i] = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Moves occupied slots to the front in their existing order and leaves the empty slots at
        /// the end.
        /// </summary>
        void SortOnBattleList()
        {
            List<GameCharacterData> temp = new List<GameCharacterData>();
            for (int i = 0; i < m_OnBattleChar.Length; ++i)
            {
                if (m_OnBattleChar[i] != null)
                {
                    temp.Add(m_OnBattleChar[i]);
                    m_OnBattleChar[i] = null;
                }
            }
            for (int i = 0; i < temp.Count; ++i)
            {
                m_OnBattleChar[i] = temp[i];
            }
        }

        bool IsOnBattleFull()
        {
            bool isFull = true;
            for (int i = 0; i < m_OnBattleChar.Length; ++i)
            {
                if (m_OnBattleChar[i] == null)
                {
                    isFull = false;
                    break;
                }
            }
            return isFull;
        }

        /// <summary>
        /// Returns the lowest empty slot index, or -1 when all four slots are filled.
        /// </summary>
        int GetLastEmptyIndex()
        {
            int index = -1;
            for (int i = 0; i < m_OnBattleChar.Length; ++i)
            {
                if (m_OnBattleChar[i] == null)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// A character whose weapon block type is None never clashes. Any other character clashes
        /// with a lineup member in slots 1–3 that has the same type; slot 0 is not checked.
        /// </summary>
        bool IsOnBattleNoSameBlockType(GameCharacterData data)
        {
            bool noSame = true;
            BlockType blockType = data.GetWeaponBlockType();
            if (blockType != BlockType.None)
            {
                for (int i = 1; i < m_OnBattleChar.Length; ++i)
                {
                    if (m_OnBattleChar[i] != null)
                    {
                        GameCharacterData temp = m_OnBattleChar[i];
                        BlockType tempType = temp.GetWeaponBlockType();
                        if (tempType != BlockType.None && tempType == blockType)
                        {
                            noSame = false; 
                            break;
                        }
                    }
                }
            }
            return noSame;
        }

        /// <summary>
        /// Maps filter colours to block types. Any value not listed falls through to
        /// BlockType.None, which ToggleClick treats as no filter.
        /// </summary>
        int GetBlockTypeBySortType(SortType type)
        {
            BlockType blockType = BlockType.None;
            switch (type)
            {
                case SortType.Red: blockType = BlockType.Supporter; break;
                case SortType.Black: blockType = BlockType.Assassin; break;
                case SortType.Blue: blockType = BlockType.Healer; break;
                case SortType.Green: blockType = BlockType.Warrior; break;
                case SortType.White: blockType = BlockType.Wizard; break;
                case SortType.Yellow: blockType = BlockType.Sniper; break;
                case SortType.Mozu: blockType = BlockType.NormalBlock_Black; break;
            }
            return (int)blockType;
        }

        /// <summary>
        /// True only when a slot is free and at least one bench character exists. RefreshNewMask
        /// uses it as the gate for its single highlight.
        /// </summary>
        bool IsOnBattleHadNewMask()
        {
            bool canShowNewMask = false;
            if (!IsOnBattleFull() && m_OffBattleChar.Count > 0)
            {
                canShowNewMask = true;
            }
            return canShowNewMask;
        }
        #endregion

        #region Drag Scrollview
        public void OnDrag(Vector2 delta)
        {

        }
        #endregion

        #region NGUI C#
        /// <summary>
        /// Plays the attack action on the display item at Index. There is no range check, so Index
        /// must be below m_CharShowList.Count.
        /// </summary>
        public void OnChildClick(int Index)
        {
            m_CharShowList[Index].TriggerAction(CharActionType.Attack);
        }

        public void OnDragEnd(UnityEngine.Vector2 delta)
        {
        }
        #endregion
    }
}
