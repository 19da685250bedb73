/*
 * Defines two table row types for the coin store. StoreCoinData holds a coin pack's icon, amount,
 * price and product name, plus two gift type and amount pairs, FirstGift and NormalGift.
 * AppStoreProductData holds an app-store product's title, description, price, product name and
 * localized price text, and derives a currency symbol from that text. ParseCSV fills each one once
 * from a row of strings.
 */
using System;
using System.Text.RegularExpressions;

namespace Garvibex
{
	/// <summary>
	/// 商城波币数据
	/// </summary>
	public class StoreCoinData : CSVData
	{
		private string m_Icon;
		private int m_Count;
		private int m_Price;
		private string m_ProductName;
		private StoreCoinGiftType m_FirstGiftType;
		private int m_FirstGift;
		private StoreCoinGiftType m_NormalGiftType;
		private int m_NormalGift;

		public StoreCoinData() : base() { }

		public string Icon
		{
			get
			{
				return m_Icon;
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
            // Price is writable, so code outside the table load can replace the loaded value.
            set
            {
                m_Price = value;
            }
		}

		public string ProductName
		{
			get
			{
				return m_ProductName;
			}
		}

		public StoreCoinGiftType FirstGiftType
		{
			get
			{
				return m_FirstGiftType;
			}
		}

		public int FirstGift
		{
			get
			{
				return m_FirstGift;
			}
		}

		public StoreCoinGiftType NormalGiftType
		{
			get
			{
				return m_NormalGiftType;
			}
		}

		public int NormalGift
		{
			get
			{
				return m_NormalGift;
			}
		}

		public override bool ParseCSV(string[] ItemData)
		{
			bool isSuccess = true;
			CSVUtility csvutility = new CSVUtility(ItemData);
			this.m_Id = csvutility.GetInt;
			this.m_Icon = csvutility.GetString;
			this.m_Count = csvutility.GetInt;
			this.m_Price = csvutility.GetInt;
			this.m_ProductName = csvutility.GetString;
			// The gift type columns are plain integers cast to StoreCoinGiftType. A value with no
			// named member is kept as it is, without error.
			this.m_FirstGiftType = (StoreCoinGiftType)csvutility.GetInt;
			this.m_FirstGift = csvutility.GetInt;
			this.m_NormalGiftType = (StoreCoinGiftType)csvutility.GetInt;
			this.m_NormalGift = csvutility.GetInt;
			return isSuccess;
		}
	}
	public class AppStoreProductData : CSVData
	{
		private string m_Title;
		private string m_Description;
		private int m_Price;
		private string m_ProductName;
		private string m_LocalPriceString;
		private string m_PriceDollarSign;

		public AppStoreProductData() : base() { }

		public string Title
		{
			get
			{
				return m_Title;
			}
		}

		public string Description
		{
			get
			{
				return m_Description;
			}
		}

		public int Price
		{
			get
			{
				return m_Price;
			}
		}

		public string ProductName
		{
			get
			{
				return m_ProductName;
			}
		}

        public string LocalPriceString
        {
            get
            {
                return m_LocalPriceString;
            }
        }

        public string PriceDollarSign
        {
            get
            {
                return m_PriceDollarSign;
            }
        }

		public override bool ParseCSV(string[] ItemData)
		{
			bool isSuccess = true;
			CSVUtility csvutility = new CSVUtility(ItemData);
			// No id column is read for this row type. The first column is the title, so m_Id is
			// not set here.
			this.m_Title = csvutility.GetString;
			this.m_Description = csvutility.GetString;
			this.m_Price = csvutility.GetInt;
			this.m_ProductName = csvutility.GetString;
			this.m_LocalPriceString = csvutility.GetString;
			// Removes every digit and dot from the price text and keeps all other characters. For
			// example, "$4.99" gives "$", while "1,99 €" keeps the comma and the space as ", €".
			this.m_PriceDollarSign = Regex.Replace(m_LocalPriceString, "[0-9.]", System.String.Empty);
			return isSuccess;
		}
	}
}
