/*
 * Holds one row of the elimination table. ParseCSV reads six columns in a fixed order (id,
 * description, type, arg, auto-recover flag, recover CD), casting the type column from int.
 * CopyDataFrom copies every field from another row. After that, the two setters change only the
 * copy and leave the source row as parsed.
 */
namespace Garvibex
{
    /// <summary>
    /// How a block is eliminated. Columns: id,description,EliminateType,EliminateArg1,AutoRecover,RecoverCD
    /// EliminateArg1 is the life (hits left), -1 for none.
    /// </summary>
    public class CoreEliminateData : CSVData
    {
        private string m_description;
        private CoreEliminateType m_eliminateType;
        private int m_eliminateArg1;
        private bool m_autoRecover;
        private int m_recoverCD;

        public CoreEliminateData()
        {
            m_description = string.Empty;
            // The type starts as None, and the numbers and the flag start as 0 and false, until
            // ParseCSV or CopyDataFrom sets them.
            m_eliminateType = CoreEliminateType.None;
        }

        public CoreEliminateType EliminateType
        {
            get { return m_eliminateType; }
        }

        public int EliminateArg1
        {
            get { return m_eliminateArg1; }
            set { m_eliminateArg1 = value; }
        }

        public bool AutoRecover
        {
            get { return m_autoRecover; }
        }

        public int RecoverCD
        {
            get { return m_recoverCD; }
            set { m_recoverCD = value; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            // The cast is unchecked, so a number with no CoreEliminateType member is kept as a
            // bare value.
            m_eliminateType = (CoreEliminateType)CSV.GetInt;
            m_eliminateArg1 = CSV.GetInt;
            m_autoRecover = CSV.GetBool;
            m_recoverCD = CSV.GetInt;
            return true;
        }

        public void CopyDataFrom(CoreEliminateData data)
        {
            if (data == null)
            {
                return;
            }
            m_Id = data.Id;
            // The private description of another instance is reachable here because it belongs to
            // the same class.
            m_description = data.m_description;
            m_eliminateType = data.EliminateType;
            m_eliminateArg1 = data.EliminateArg1;
            m_autoRecover = data.AutoRecover;
            m_recoverCD = data.RecoverCD;
        }
    }
}
