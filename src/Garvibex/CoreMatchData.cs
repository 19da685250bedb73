/*
 * Holds one row of the match table. ParseCSV reads id, description, a bool Match flag and an int
 * cast to MatchType, in that order. CopyDataFrom copies all four fields from another row into this
 * one.
 */
namespace Garvibex
{
    /// <summary>
    /// Whether a block matches, and as which color. Columns: id,description,Match,MatchType
    /// </summary>
    public class CoreMatchData : CSVData
    {
        private string m_description;
        private bool m_match;
        private MatchType m_matchType;

        public CoreMatchData()
        {
            m_description = string.Empty;
            // Before parsing, Match is false and MatchType is None.
            m_matchType = MatchType.None;
        }

        public bool Match
        {
            get { return m_match; }
        }

        public MatchType MatchType
        {
            get { return m_matchType; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            m_match = CSV.GetBool;
            // The cast is unchecked; any number that is not a MatchType member is kept as a bare
            // value.
            m_matchType = (MatchType)CSV.GetInt;
            return true;
        }

        public void CopyDataFrom(CoreMatchData data)
        {
            if (data == null)
            {
                return;
            }
            m_Id = data.Id;
            m_description = data.m_description;
            m_match = data.Match;
            m_matchType = data.MatchType;
        }
    }
}
