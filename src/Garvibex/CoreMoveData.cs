/*
 * Holds one row of the move table. ParseCSV reads id, description and the two bool columns Switch
 * and Fall, in that order. CopyDataFrom copies all four fields from another row.
 */
namespace Garvibex
{
    /// <summary>
    /// How a block moves. Columns: id,description,Switch,Fall
    /// </summary>
    public class CoreMoveData : CSVData
    {
        private string m_description;
        private bool m_switch;
        private bool m_fall;

        public CoreMoveData()
        {
            // Switch and Fall stay false until a row is parsed or copied.
            m_description = string.Empty;
        }

        public bool Switch
        {
            get { return m_switch; }
        }

        public bool Fall
        {
            get { return m_fall; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            // Each GetBool takes the next column, so swapping the Switch and Fall columns would
            // swap their meaning.
            m_switch = CSV.GetBool;
            m_fall = CSV.GetBool;
            return true;
        }

        public void CopyDataFrom(CoreMoveData data)
        {
            if (data == null)
            {
                return;
            }
            m_Id = data.Id;
            m_description = data.m_description;
            m_switch = data.Switch;
            m_fall = data.Fall;
        }
    }
}
