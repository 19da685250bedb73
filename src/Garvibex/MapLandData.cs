/*
 * Parses a map land row: an id, the first and last level it covers, and a string naming its map
 * object. MapLandDataManager chooses the row for a level by EndLevel.
 */
using PelviRio;
using UnityEngine;
namespace Garvibex
{
    public class MapLandData : CSVData
    {
        #region 变量

        int m_FromLevel;
        int m_EndLevel;
        string m_MapLandObj;

        #endregion

        #region 属性
        public MapLandData() { }
        public int FromLevel
        {
            get { return m_FromLevel; }
        }

        public int EndLevel
        {
            get { return m_EndLevel; }
        }

        public string MapLandObj
        {
            get { return m_MapLandObj; }
        }
        #endregion

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            // Columns are read in order: id, from level, end level, then object name.
            m_Id = csv_utility.GetInt;
            m_FromLevel = csv_utility.GetInt;

            m_EndLevel = csv_utility.GetInt;
            m_MapLandObj = csv_utility.GetString;
            return ret_val;
        }
        #endregion
    }
}
