/*
 * Wraps an EquipItemData with the click callback, the addition callback and the compound-effect
 * flag that a PackageItem slot reads; each callback receives the wrapped item. Constructors take
 * an existing EquipItemData, a UserItemData with an optional limit, or a bare ItemData turned into
 * a zero-count entry. CompareTo orders entries by Id minus a per-type score.
 */
using System;
using PelviRio;

namespace Garvibex.UI
{
    public class PackageItemData : IComparable, PelviRio.UI.IDragItemData
    {
        private EquipItemData m_Data;
        private Callback<EquipItemData> m_Callback;
        private Callback<EquipItemData> m_AdditionCallback;

        private bool m_ShowCompoundEffect = false;
        public bool ShowCompoundEffect { get { return m_ShowCompoundEffect; } }

        public PackageItemData(EquipItemData data, Callback<EquipItemData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        /// <summary>
        /// The limit defaults to -1, which PackageItem draws as unbounded.
        /// </summary>
        public PackageItemData(UserItemData data, Callback<EquipItemData> callback, int limite = -1)
        {
            m_Data = new EquipItemData(data, EquipState.None, limite);
            m_Callback = callback;
        }

        /// <summary>
        /// A null ItemData is replaced by a default one, so a zero-count entry is still built. With
        /// no callback, clicks do nothing.
        /// </summary>
        public PackageItemData(ItemData data)
        {
            ItemData itemData = data;
            if (itemData == null)
            {
                itemData = new ItemData();
            }
            m_Data = new EquipItemData(new UserItemData(itemData.Id, 0), EquipState.None);
            m_Callback = null;
        }

        public PackageItemData(ItemData data, Callback<EquipItemData> callback)
        {
            ItemData itemData = data;
            if (itemData == null)
            {
                itemData = new ItemData();
            }
            m_Data = new EquipItemData(new UserItemData(itemData.Id, 0), EquipState.None);
            m_Callback = callback;
        }

        public EquipItemData Data { get { return m_Data; } }
        public void SetAdditionCb(Callback<EquipItemData> cb)
        {
            m_AdditionCallback = cb;
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        }

        public void OnAdditionBtnClick()
        {
            if (m_AdditionCallback != null)
            {
                m_AdditionCallback(m_Data);
            }
        }

        public bool ContainAdditionCb()
        {
            return m_AdditionCallback != null;
        }

        public void ShowCanCompoundEffect(bool show)
        {
            m_ShowCompoundEffect = show;
        }

        /// <summary>
        /// The key is Id minus the type score, and the result is the difference of the two keys. A
        /// Character with Id 1000 has key -499000 and a Piece with Id 1000 has key 1000, so the
        /// Character compares lower and comes first in an ascending sort. Within one type, the
        /// lower Id comes first.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            PackageItemData rhs = obj as PackageItemData;

            result = m_Data.ItemData.Id - GetItemTypeScore(m_Data.ItemData.ItemType) - (rhs.Data.ItemData.Id - GetItemTypeScore(rhs.Data.ItemData.ItemType));
            return result;
        }

        #region private func

        /// <summary>
        /// Character 500000, Weapon 400000, Equipment 300000, Piece 0 and any other type 100000; a
        /// larger score moves a type earlier.
        /// </summary>
        private int GetItemTypeScore(ItemType type)
        {
            int result = 0;
            if (type == ItemType.Character)
            {
                result = 500000;
            }
            else if (type == ItemType.Weapon)
            {
                result = 400000;
            }
            else if (type == ItemType.Equipment)
            {
                result = 300000;
            }
            else if (type == ItemType.Piece)
            {
                result = 0;
            }
            else
            {
                result = 100000;
            }
            return result;
        }

        #endregion
    }
}
