/*
 * String table row holding the SC, EN and TC texts for one id, read in that column order.
 * StringDataManager.GetString chooses among them by language.
 */
namespace Garvibex
{
    public class StringData : CSVData
    {
        /// <summary>
        /// The empty-string defaults mean a row that was never parsed yields empty text rather than
        /// null.
        /// </summary>
        private string m_SCStr = string.Empty;
        private string m_ENStr = string.Empty;
        private string m_TCStr = string.Empty;

        public StringData() : base() { }

        public string SCStr
        {
            get
            {
                return m_SCStr;
            }
        }

        public string ENStr
        {
            get
            {
                return m_ENStr;
            }
        }

        public string TCStr
        {
            get
            {
                return m_TCStr;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            this.m_SCStr = csvutility.GetString;
            this.m_ENStr = csvutility.GetString;
            this.m_TCStr = csvutility.GetString;
            return isSuccess;
        }
    }
}
