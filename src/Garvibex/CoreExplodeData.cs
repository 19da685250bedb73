/*
 * Holds one row of the explode table. ParseCSV reads id, description and an int that is cast to
 * FindBlockMethods, in that column order. CopyDataFrom copies all three fields from another row.
 */
namespace Garvibex
{
    /// <summary>
    /// Which blocks a block takes with it when it explodes. Columns: id,description,ExplodeType
    /// </summary>
    public class CoreExplodeData : CSVData
    {
        private string m_description;
        private FindBlockMethods m_explodeType;

        public CoreExplodeData()
        {
            m_description = string.Empty;
            // ExplodeType is None until a row is parsed or copied.
            m_explodeType = FindBlockMethods.None;
        }

        public FindBlockMethods ExplodeType
        {
            get { return m_explodeType; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            // The cast is unchecked, so a number with no FindBlockMethods member is kept as is.
            m_explodeType = (FindBlockMethods)CSV.GetInt;
            return true;
        }

        public void CopyDataFrom(CoreExplodeData data)
        {
            if (data == null)
            {
                return;
            }
            m_Id = data.Id;
            m_description = data.m_description;
            m_explodeType = data.ExplodeType;
        }
    }
}
