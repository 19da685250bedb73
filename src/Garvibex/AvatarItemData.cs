/*
 * One avatar item row: display name, object type, body type and object name, read from CSV in that
 * column order.
 */
using UnityEngine;

namespace Garvibex
{
    public class AvatarItemData : CSVData
    {
        private string m_ItemName;
        private AvatarObjectType m_ObjType;
        private AvatarBodyType m_BodyType;
        private string m_ItemObjectName;

        public AvatarItemData() { }

        public string ItemName
        {
            get { return m_ItemName; }
        }
        public AvatarObjectType ObjType
        {
            get { return m_ObjType; }
        }
        public AvatarBodyType BodyType
        {
            get { return m_BodyType; }
        }
        public string ItemObjectName
        {
            get { return m_ItemObjectName; }
        }

        /// <summary>
        /// The two enums are cast directly from their integer columns.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_ItemName = CSV.GetString;
            m_ObjType = (AvatarObjectType)CSV.GetInt;
            m_BodyType = (AvatarBodyType)CSV.GetInt;
            m_ItemObjectName = CSV.GetString;
            return ret;
        }
    }
}
