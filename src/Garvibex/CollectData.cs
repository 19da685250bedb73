namespace Garvibex
{
    /// <summary>
    /// A collect target: the fields of one list item, Type"Count (e.g. 140001"5).
    /// </summary>
    public class CollectData : CSVData
    {
        private CollectType m_type;
        private int m_count;

        public CollectData() { }

        public CollectType Type
        {
            get { return m_type; }
        }

        public int Count
        {
            get { return m_count; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            // The fields are read in order, the type first and then the count; ParseCSV always
            // reports success.
            m_type = (CollectType)CSV.GetInt;
            m_count = CSV.GetInt;
            return true;
        }
    }
}
