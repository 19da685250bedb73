/*
 * Lists the player's characters in a grid and lets them move characters onto or off the battle
 * team. Characters already on the team are always listed first and marked selected. A toggle
 * filter applies only to the characters off the team. Each click goes through
 * LevelBattlePanelItemData's callback to OnBattleItemClick, which updates the user character data
 * and reports to the optional ILevelBattlePanel owner. The grid cells are reusable items that
 * redraw from the data object bound to them.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class LevelBattlePanel : MonoBehaviour,IToggleManager
    {
        public ToggleManager m_ToggleManager;
        public UGUI_Gird m_BattleGird;

        private ILevelBattlePanel m_Manager;
        /// <summary>
        /// Current filter; its integer value is used as the toggle index, which ToggleClick casts
        /// back.
        /// </summary>
        private SortType m_SelectSort = SortType.All;
   
        /// <summary>
        /// This overload leaves m_Manager as it was, so clicks are only reported if an owner was
        /// set before.
        /// </summary>
        public void Init()
        {
            m_SelectSort = SortType.All;
            m_ToggleManager.Init(this, 1);
            RefreshCharGird();
        }

        public void Init(ILevelBattlePanel manager)
        {
            m_Manager = manager;
            m_SelectSort = SortType.All;
            m_ToggleManager.Init(this, 1);
            RefreshCharGird();
        }

        private void RefreshCharGird()
        {
            List<GameCharacterData> onbattlelist = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(false);
            List<GameCharacterData> offbattlelist = UserDataManager.Instance.UserCharacterData.OffBattleCharacter;
            // Block type matching the filter, compared with each off-team character's weapon block
            // type.
            int toggle = GameUtility.GetBlockTypeBySortType(m_SelectSort);
            m_BattleGird.ClearData();
            // Team members are added regardless of the filter.
            for (int i = 0;i < onbattlelist.Count;i ++)
            {
                LevelBattlePanelItemData data = new LevelBattlePanelItemData(onbattlelist[i], true, OnBattleItemClick);
                m_BattleGird.AddData(data);
            }
            for (int i = 0; i < offbattlelist.Count; i++)
            {
                if (m_SelectSort == SortType.All || (int)offbattlelist[i].GetWeaponBlockType() == toggle)
                {
                    LevelBattlePanelItemData data = new LevelBattlePanelItemData(offbattlelist[i], false, OnBattleItemClick);
                    m_BattleGird.AddData(data);
                }
            }
            m_BattleGird.Validate();
        }

        /// <summary>
        /// Clicking the toggle that is already selected does not rebuild the grid.
        /// </summary>
        public void ToggleClick(int index)
        {
            if (index != (int)m_SelectSort)
            {
                m_SelectSort = (SortType)index;
                RefreshCharGird();
            }
        }

        /// <summary>
        /// Removing a character is always allowed. Adding is refused when three or more are already
        /// on the team, or when the team already has that weapon block type. hadchangebattle is
        /// true only when the team changed, and the owner is told on every click either way.
        /// </summary>
        private void OnBattleItemClick(LevelBattlePanelItem item)
        {
            bool hadchangebattle = false;
            if(item.Data.IsSelect)
            {
                item.Data.IsSelect = false;
                item.Select(false);
                UserDataManager.Instance.UserCharacterData.SetCharacterOffBattle(item.Data.Data);
                hadchangebattle = true;
            }
            else
            {
                if (UserDataManager.Instance.UserCharacterData.OnBattleCharacter.Count > 2)
                {
                    GameUIManager.Instance.ShowMessage(StringType.BattleIsFull);
                }
                else
                {
                    if (UserDataManager.Instance.UserCharacterData.IsBlockTypeOnBattle(item.Data.Data.GetWeaponBlockType()))
                    {
                        GameUIManager.Instance.ShowMessage(StringType.SameBlockType);
                    }
                    else
                    {
                        item.Data.IsSelect = true;
                        item.Select(true);
                        UserDataManager.Instance.UserCharacterData.SetCharacterOnBattle(item.Data.Data);
                        hadchangebattle = true;
                    }
                }
            }
            if(m_Manager != null)
            {
                m_Manager.OnBattleItemClick(item, hadchangebattle);
            }
        }
    }

    public class LevelBattlePanelItem : DragItem
    {
        public Image m_Icon;
        public Image m_SelectImage;
        public RewardItemSprite m_Frame;

        private LevelBattlePanelItemData m_Data;


        public LevelBattlePanelItemData Data
        {
            get { return m_Data; }
        }

        //对数据的清除, 全部为null后
        public override void ClearData()
        {
            m_Data = null;
        }

        // 对数据重置
        public override void InitItem(IDragItemData data)
        {
            LevelBattlePanelItemData d = (LevelBattlePanelItemData)data;
            // Redraws only when a different data object is bound, so re-binding the same object
            // skips the sprite lookup.
            if (m_Data != data || (m_Data != null && m_Data.IsSelect != d.IsSelect))
            {
                m_Data = d;
                Refresh();
            }
        }

        // 更新数据
        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_Icon.sprite = SpriteUtility.GetSprite(m_Data.Data.Data.ProfileName);
                Select(m_Data.IsSelect);
            }
        }

        public void Select(bool isselect)
        {
            m_SelectImage.enabled = isselect;
            // Selected items get the Complete frame, others the InProgress frame.
            m_Frame.SetRewardType(isselect ? UIRewardType.Complete: UIRewardType.InProgress);
        }

        // 点击
        public void OnClick()
        {
            // Forwards to the bound data's callback, so this cell must have data bound.
            m_Data.OnClick(this);
        }
    }

    /// <summary>
    /// Holds a character, its selection state and the click callback. IsSelect lives here rather
    /// than in the cell, so the state survives when grid cells are reused.
    /// </summary>
    public class LevelBattlePanelItemData : IDragItemData
    {
        private Callback<LevelBattlePanelItem> m_Callback;

        private bool m_IsSelect = false;
        private GameCharacterData m_Data;

        public LevelBattlePanelItemData(GameCharacterData data,bool isselect, Callback<LevelBattlePanelItem> callback)
        {
            m_Data = data;
            m_Callback = callback;
            m_IsSelect = isselect;
        }

        public bool IsSelect
        {
            get { return m_IsSelect; }
            set { m_IsSelect = value; }
        }

        public GameCharacterData Data
        {
            get { return m_Data; }
        }

        public void OnClick(LevelBattlePanelItem item)
        {
            if (m_Callback != null)
            {
                m_Callback(item);
            }
        }
    }
}
