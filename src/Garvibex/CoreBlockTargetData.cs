/*
 * Holds one collect-target row. ParseCSV reads the id and the description, then reads MatchIDs as
 * one int list through CSVUtility.GetIntList.
 */
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// The block ids a collect target counts. Columns: id,description,MatchIDs (ids separated by '|')
    /// </summary>
    public class CoreBlockTargetData : CSVData
    {
        private string m_description;
        private List<int> m_matchIDs;

        public CoreBlockTargetData()
        {
            m_description = string.Empty;
            m_matchIDs = new List<int>();
        }

        public List<int> MatchIDs
        {
            get { return m_matchIDs; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            // The parsed list replaces the constructor's empty list, so a MatchIDs reference taken
            // before parsing still points at the old, empty list.
            m_matchIDs = CSV.GetIntList;
            return true;
        }
    }
}
