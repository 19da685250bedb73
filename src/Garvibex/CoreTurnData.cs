/*
 * Holds one row of the turn table. ParseCSV reads seven columns in a fixed order, and TurnRange is
 * cast from int to FindBlockMethods. CopyDataFrom copies every field from another row. LifeCD is
 * the only settable field, so a copy can have its count changed while the source row keeps the
 * parsed value.
 */
namespace Garvibex
{
    /// <summary>
    /// What a block does at the end of a turn. Columns: id,description,LifeCD,TurnType,TurnBuff,TurnRange,TurnRangeArg1
    /// LifeCD counts turns down; TurnType/TurnBuff are the block and buff ids it turns its neighbours into,
    /// TurnRange (FindBlockMethods) and TurnRangeArg1 where and how many.
    /// </summary>
    public class CoreTurnData : CSVData
    {
        private string m_description;
        private int m_lifeCD;
        private int m_turnType;
        private int m_turnBuff;
        private FindBlockMethods m_turnRange;
        private int m_turnRangeArg1;

        public CoreTurnData()
        {
            m_description = string.Empty;
            // Before parsing, TurnRange is None and all the int fields are 0.
            m_turnRange = FindBlockMethods.None;
        }

        public int LifeCD
        {
            get { return m_lifeCD; }
            // Writes go only to this instance; a row copied through CopyDataFrom keeps its own
            // count.
            set { m_lifeCD = value; }
        }

        public int TurnType
        {
            get { return m_turnType; }
        }

        public int TurnBuff
        {
            get { return m_turnBuff; }
        }

        public FindBlockMethods TurnRange
        {
            get { return m_turnRange; }
        }

        public int TurnRangeArg1
        {
            get { return m_turnRangeArg1; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            m_lifeCD = CSV.GetInt;
            m_turnType = CSV.GetInt;
            m_turnBuff = CSV.GetInt;
            // The cast is unchecked, so a number with no FindBlockMethods member is kept as is.
            m_turnRange = (FindBlockMethods)CSV.GetInt;
            m_turnRangeArg1 = CSV.GetInt;
            return true;
        }

        public void CopyDataFrom(CoreTurnData data)
        {
            if (data == null)
            {
                return;
            }
            m_Id = data.Id;
            m_description = data.m_description;
            m_lifeCD = data.LifeCD;
            m_turnType = data.TurnType;
            m_turnBuff = data.TurnBuff;
            m_turnRange = data.TurnRange;
            m_turnRangeArg1 = data.TurnRangeArg1;
        }
    }
}
