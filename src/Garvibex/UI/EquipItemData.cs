/*
 * Holds the id, count, optional limit, item definition and equip state of one item entry. It is
 * built either from a user-owned item, taking its count, or from a bare item definition, with the
 * count fixed at 1. Count and state can still change after construction. CompareTo orders entries
 * mainly by state and then by Id, with item type weighted heavily against both.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using PelviRio.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class EquipItemData : System.IComparable
    {
        private int m_EquipItemId;
        private int m_EquipItemCount;
        private int m_EquipItemLimiteCount;
        private ItemData m_ItemData;
        private EquipState m_ItemState;

        public EquipItemData(UserItemData data, EquipState state = EquipState.None, int limite = -1)
        {
            m_EquipItemId = (int)data.ItemId;
            m_EquipItemCount = (int)data.Count;
            m_EquipItemLimiteCount = limite;
            m_ItemData = data.Data;
            m_ItemState = state;
        }

        public EquipItemData(ItemData data, EquipState state, int limite = -1)
        {
            m_EquipItemId = data.Id;
            m_EquipItemCount = 1;
            m_EquipItemLimiteCount = limite;
            m_ItemData = data;
            m_ItemState = state;
        }

        public int EquipItemId
        {
            get { return m_EquipItemId; }
        }

        public int EquipItemCount
        {
            get { return m_EquipItemCount; }
            set { m_EquipItemCount = value; }
        }

        public int EquipItemLimiteCount
        {
            get { return m_EquipItemLimiteCount; }
        }

        public ItemData ItemData
        {
            get { return m_ItemData; }
        }

        public EquipState ItemState
        {
            get { return m_ItemState; }
            set { m_ItemState = value; }
        }

        public void SetState(EquipState state)
        {
            // Does the same as the ItemState setter.
            m_ItemState = state;
        }

        public int CompareTo(object obj)
        {
            int compareTo = 0;
            EquipItemData data = obj as EquipItemData;
            // Each side gets the key state*100000 + Id - type*200000, and the result is the
            // difference between the two keys. For example, state 2, Id 15, type 1 gives 15, while
            // state 1, Id 30, type 0 gives 100030, so the first entry sorts earlier.
            compareTo = (int)m_ItemState * 100000 + m_ItemData.Id - (int)m_ItemData.ItemType * 200000 - ((int)data.ItemState * 100000 + data.ItemData.Id - (int)data.ItemData.ItemType * 200000);
            return compareTo;
        }
    }
}
