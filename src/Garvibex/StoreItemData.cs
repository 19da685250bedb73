/*
 * Store item table row: the item and count sold, a base price, an optional sale window, discount
 * columns, and fields that StoreItemDataManager rewrites at lookup time. ParseCSV reads the raw
 * columns and parses the two window times. It starts the row as not discounted, with DisCountPrice
 * equal to Price. The manager later sets IsInDisCount, DisCountPrice and RealDisCountStr from the
 * active discount event.
 */
using System;
using System.Globalization;

namespace Garvibex
{
    /// <summary>
    /// 表数据
    /// </summary>
    public class StoreItemData : CSVData
    {
        private int m_ItemId;
        private int m_Count;
        private int m_Price;
        /// <summary>
        /// Raw start and end texts of the sale window. An empty text leaves the matching DateTime
        /// at default(DateTime).
        /// </summary>
        private string m_StartTime;
        private string m_EndTime;
        private int m_DisCount;
        private string m_DisCountStr;
        /// <summary>
        /// The manager sets this on every lookup. DisCountPrice is the price to charge only when
        /// this flag is true.
        /// </summary>
        private bool m_IsInDisCount;
        private DateTime m_StartDateTime;
        private DateTime m_EndDateTime;
        private int m_DisCountPrice;
        private string m_RealDisCountStr;

        public StoreItemData() : base() { }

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

        public string StartTime
        {
            get
            {
                return m_StartTime;
            }
        }

        public string EndTime
        {
            get
            {
                return m_EndTime;
            }
        }

        public int DisCount
        {
            get
            {
                return m_DisCount;
            }
        }

        public string DisCountStr
        {
            get
            {
                return m_DisCountStr;
            }
        }

        public bool IsInDisCount
        {
            get
            {
                return m_IsInDisCount;
            }
            set
            {
                m_IsInDisCount = value;
            }
        }

        public DateTime StartDateTime
        {
            get
            {
                return m_StartDateTime;
            }
        }

        public DateTime EndDateTime
        {
            get
            {
                return m_EndDateTime;
            }
        }

        /// <summary>
        /// 实际折扣之后的价格
        /// </summary>
        public int DisCountPrice
        {
            get
            {
                return m_DisCountPrice;
            }

            set
            {
                m_DisCountPrice = value;
            }
        }

        /// <summary>
        /// The manager fills this with the localized text for the active discount event.
        /// </summary>
        public string RealDisCountStr
        {
            get
            {
                return m_RealDisCountStr;
            }

            set
            {
                m_RealDisCountStr = value;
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
            this.m_StartTime = csvutility.GetString;
            this.m_EndTime = csvutility.GetString;
            this.m_DisCount = csvutility.GetInt;
            this.m_DisCountStr = csvutility.GetString;

            // A freshly parsed row is never discounted. The flag and the price set here are the
            // undiscounted defaults.
            this.m_IsInDisCount = false;
            if (!string.IsNullOrEmpty(m_StartTime))
            {
                // The format is a date with dashes, a space and a two-digit 24-hour hour, with no
                // minutes. Any other non-empty text makes ParseExact throw FormatException.
                this.m_StartDateTime = DateTime.ParseExact(m_StartTime, "yyyy-MM-dd HH", CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(m_EndTime))
            {
                this.m_EndDateTime = DateTime.ParseExact(m_EndTime, "yyyy-MM-dd HH", CultureInfo.InvariantCulture);
            }
            // Starting DisCountPrice at Price means it holds a usable value even if no discount is
            // ever applied.
            this.m_DisCountPrice = this.m_Price;
            return isSuccess;
        }
    }
}
