/*
 * Holds one item stack, an item id and a count, in anti-cheat obscured ints. It converts the stack
 * to and from JSON saves, CSV rows, attachments and ItemData records. The matching ItemData record
 * is looked up through ItemDataManager and cached until the id changes.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class UserItemData : CSVData, IUserData
    {
        private ObscuredInt m_ItemId;
        private ObscuredInt m_Count;
        private ItemData m_Data;

        public UserItemData() { }

        public UserItemData(int itemid, int count)
        {
            m_ItemId = itemid;
            m_Count = count;
        }

        public UserItemData(int itemid)
        {
            m_ItemId = itemid;
            m_Count = 1;
        }

        public UserItemData(Attachment attachment)
        {
            m_ItemId = attachment.ItemId;
            m_Count = attachment.Count;
        }

        public UserItemData(ItemData data)
        {
            m_ItemId = data != null ? data.Id : Data.Id;
            m_Count = 1;
        }

        /// <summary>
        /// These short keys name the fields in the saved JSON, so renaming them makes ReadFromFile
        /// miss both fields in existing saves.
        /// </summary>
        private static readonly ObscuredString ITEMIDKEY = "id";
        private static readonly ObscuredString COUNTKEY = "co";

        public ObscuredInt ItemId
        {
            get { return m_ItemId; }
            set { m_ItemId = value; }
        }

        public ObscuredInt Count
        {
            get { return m_Count; }
            set { m_Count = value; }
        }

        /// <summary>
        /// Reports the count as this entry's progress value.
        /// </summary>
        public int Progress
        {
            get { return m_Count; }
        }

        public ItemData Data
        {
            get
            {
                // Refetches when nothing is cached, the id is 0, or the cached record's id is 0 or
                // no longer matches. For example, after ItemId changes from 5 to 7, the cached Id
                // 5 differs and record 7 is loaded.
                if (m_Data == null || m_ItemId == 0 || (m_Data != null && (m_Data.Id == 0 || m_Data.Id != m_ItemId)))
                {
                    m_Data = ItemDataManager.Instance.GetSafeData(m_ItemId);
                }
                return m_Data;
            }
        }

        public bool ReadFromFile(JsonObject data)
        {
            ClearData();
            // The && short-circuits: if the id is missing, the count is not read, stays 0 from
            // ClearData, and false is returned.
            bool result = JsonUtility.TryGetInt(data, ITEMIDKEY, out m_ItemId)
                && JsonUtility.TryGetInt(data, COUNTKEY, out m_Count);
            return result;
        }

        public void WriteToFile(JsonObject data)
        {
            data.Add(ITEMIDKEY.ToString(), (int)m_ItemId);
            data.Add(COUNTKEY.ToString(), (int)m_Count);
        }

        public void ClearData()
        {
            m_ItemId = 0;
            m_Count = 0;
        }

        public void SetDefaultValue()
        {

        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool result = true;
            CSVUtility utility = new CSVUtility(ItemData);
            // Columns are consumed in order, the first as the item id and the second as the count;
            // the result is always true.
            m_ItemId = utility.GetInt;
            m_Count = utility.GetInt;
            return result;
        }
    }
}
