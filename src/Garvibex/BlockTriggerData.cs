namespace Garvibex
{
    /// <summary>
    /// A row of the block trigger table (loaded, not read by the game). Columns: id,description
    /// </summary>
    public class BlockTriggerData : CSVData
    {
        private string m_description;

        public BlockTriggerData()
        {
            m_description = string.Empty;
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            // The description is stored, but no member here exposes it, so only the id matters to
            // callers.
            m_description = CSV.GetString;
            return true;
        }
    }
}
