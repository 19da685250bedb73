/*
 * Holds the in-app purchase product table and looks products up by product name, by pay code or by
 * Google Play name. Each lookup is a linear scan that returns the first matching row, or null if
 * none matches.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class IAPDataManager : GameDataBase<IAPData>
    {
        private IAPDataManager()
        { }

        private static IAPDataManager m_Instance = new IAPDataManager();

        /// <summary>
        /// String == compares ordinally and case-sensitively; a null argument matches the first row
        /// whose ProductName is null.
        /// </summary>
        public IAPData GetIAPDataByProductName(string productName)
        {
            IAPData iapData = null;
            foreach (var kv in m_DataList)
            {
                IAPData data = (IAPData)kv.Value;
                if (data.ProductName == productName)
                {
                    iapData = data;
                    break;
                }
            }
            return iapData;
        }

        /// <summary>
        /// The SMSCode argument is compared with UniPayCode only; the EgamePayCode and MiguPayCode
        /// columns are not searched.
        /// </summary>
        public IAPData GetIAPDataBySMSCode(string SMSCode)
        {
            IAPData iapData = null;
            foreach (var kv in m_DataList)
            {
                IAPData data = (IAPData)kv.Value;
                if (data.UniPayCode == SMSCode)
                {
                    iapData = data;
                    break;
                }
            }

            return iapData;
        }

        public IAPData GetIAPDataByGoogleName(string googlename)
        {
            IAPData iapData = null;
            foreach (var kv in m_DataList)
            {
                IAPData data = (IAPData)kv.Value;
                if (data.GooglePlayName == googlename)
                {
                    iapData = data;
                    break;
                }
            }

            return iapData;
        }

        public static IAPDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }

    public class IAPData : CSVData
    {
        private string m_ProductName;
        private int m_Price;
        private IAPType m_IAPType;
        private int m_NameId;
        private string m_Des;
        private int m_Count;
        private string m_UniPayCode;
        private string m_EgamePayCode;
        private string m_MiguPayCode;
        private string m_GoogleplayName;
        private string m_OrderCode;

        public IAPData()
        { }

        public string ProductName
        {
            get { return m_ProductName; }
        }

        public int Price
        {
            get { return m_Price; }
        }

        public IAPType IAPType
        {
            get { return m_IAPType; }
        }

        /// <summary>
        /// Not stored as text: m_NameId is resolved through GameUtility.GetString on every read, so
        /// the result follows whatever the string table holds at that moment.
        /// </summary>
        public string Name
        {
            get { return GameUtility.GetString(m_NameId); }
        }

        public string Des
        {
            get { return m_Des; }
        }

        public int Count
        {
            get { return m_Count; }
        }

        public string UniPayCode
        {
            get { return m_UniPayCode; }
        }

        public string EgamePayCode
        {
            get { return m_EgamePayCode; }
        }

        public string MiguPayCode
        {
            get { return m_MiguPayCode; }
        }

        public string GooglePlayName
        {
            get { return m_GoogleplayName; }
        }

        public string OrderCode
        {
            get { return m_OrderCode; }
        }

        /// <summary>
        /// Reads twelve columns in fixed order: id, product name, price, IAP type, name id,
        /// description, count, then the UniPay, Egame and Migu pay codes, Google Play name and
        /// order code. Inserting a column shifts every later field.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool bRes = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_ProductName = csv.GetString;
            m_Price = csv.GetInt;
            // The int is cast to IAPType without a range check, so an unlisted number becomes an
            // undefined enum value.
            m_IAPType = (IAPType)csv.GetInt;
            m_NameId = csv.GetInt;
            m_Des = csv.GetString;
            m_Count = csv.GetInt;
            m_UniPayCode = csv.GetString;
            m_EgamePayCode = csv.GetString;
            m_MiguPayCode = csv.GetString;
            m_GoogleplayName = csv.GetString;
            m_OrderCode = csv.GetString;
            return bRes;
        }

    }

}
