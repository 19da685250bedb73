/*
 * Holds one row of the cash-store table: a record id, an item id, a count, a price, an optional
 * show date and a per-row purchase limit. ParseCSV fills the fields from a row of strings.
 * CanBuyCount is the one writable field. It starts equal to the limit, and StoreCashDataManager
 * later rewrites it from the player's purchase history.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Garvibex
{
    public class StoreCashData : CSVData
    {
        private int m_ItemId;
        private int m_Count;
        private int m_Price;
        /// <summary>
        /// Raw date text from the table. An empty text means no show date and leaves m_ShowDate at
        /// default(DateTime).
        /// </summary>
        private string m_ShowDateStr;
        private int m_CanBuyMaxCount;//最大购买数量
        private DateTime m_ShowDate;
        /// <summary>
        /// Remaining purchases for this row. ParseCSV resets it to the limit, and the manager sets
        /// it to the limit minus the amount already bought.
        /// </summary>
        private int m_CanBuyCount;

        public StoreCashData() : base() { }

        public int ItemId
        {
            get
            {
                return m_ItemId;
            }
        }

        public int Count
        {
            get
            {
                return m_Count;
            }
        }

        public int Price
        {
            get
            {
                return m_Price;
            }
        }

        public string ShowDataStr
        {
            get
            {
                return m_ShowDateStr;
            }
        }

        public int CanBuyMaxCount
        {
            get
            {
                return m_CanBuyMaxCount;
            }
        }

        public DateTime ShowDate
        {
            get
            {
                return m_ShowDate;
            }
        }

        public int CanBuyCount
        {
            get
            {
                return m_CanBuyCount;
            }

            set
            {
                m_CanBuyCount = value;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            this.m_ItemId = csvutility.GetInt;
            this.m_Count = csvutility.GetInt;
            this.m_Price = csvutility.GetInt;
            this.m_ShowDateStr = csvutility.GetString;
            // ParseExact needs exactly year, month and day separated by dashes. Any other
            // non-empty text throws FormatException.
            if (!string.IsNullOrEmpty(m_ShowDateStr))
            {
                this.m_ShowDate = DateTime.ParseExact(m_ShowDateStr, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            this.m_CanBuyMaxCount = csvutility.GetInt;
            this.m_CanBuyCount = this.m_CanBuyMaxCount;
            return isSuccess;
        }
    }
}
