/*
 * Holds one row of the special-block table. ParseCSV reads the columns through CSVUtility, where
 * each Get takes the next field, so the order of the calls must follow the column order: id,
 * description, name, score, sound.
 */
namespace Garvibex
{
    /// <summary>
    /// A special (multi-cell) block. Columns: id,description,name,Score,ElimSound
    /// </summary>
    public class CoreBlockSpecialData : CSVData
    {
        private string m_description;
        private string m_name;
        private int m_score;
        private string m_ElimSound;

        /// <summary>
        /// The strings start empty rather than null, so an unparsed row gives empty Name and
        /// ElimSound.
        /// </summary>
        public CoreBlockSpecialData()
        {
            m_description = string.Empty;
            m_name = string.Empty;
            m_ElimSound = string.Empty;
        }

        public string Name
        {
            get { return m_name; }
        }

        public int Score
        {
            get { return m_score; }
        }

        public string ElimSound
        {
            get { return m_ElimSound; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            m_name = CSV.GetString;
            m_score = CSV.GetInt;
            m_ElimSound = CSV.GetString;
            // Returns true for any row that CSVUtility reads without throwing.
            return true;
        }
    }
}
