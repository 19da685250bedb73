/*
 * Tip text row that stores a string-table id rather than the text itself.
 */
namespace Garvibex
{
    public class TipTextData : CSVData
    {
        private int m_Text;

        public TipTextData() : base() { }

        public string Text
        {
            get
            {
                // The id is resolved on each read, so the tip follows the language in effect at
                // that moment.
                return GameUtility.GetString(m_Text);
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            this.m_Text = csvutility.GetInt;
            return isSuccess;
        }
    }
}
