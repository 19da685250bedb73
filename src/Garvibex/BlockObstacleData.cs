namespace Garvibex
{
    /// <summary>
    /// A block id that counts as a scene obstacle. Columns: id,description
    /// </summary>
    public class BlockObstacleData : CSVData
    {
        private string m_description;

        public BlockObstacleData()
        {
            m_description = string.Empty;
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            // The description is stored, but no member here exposes it.
            m_description = CSV.GetString;
            return true;
        }
    }
}
