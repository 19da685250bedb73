/*
 * Reads a pan block row and resolves its EliminateTag and fx ids into the EliminateData and
 * BlockEffectData objects they name, keeping empty defaults when an id finds nothing. CopyDataFrom
 * turns a table row into a separate runtime instance that gets its own eliminate and effect
 * objects.
 */
namespace Garvibex
{
    /// <summary>
    /// A pan (floor) block, also a transporter. Columns: id,description,name,Score,TargetScore,CanUseFan,CanPlaceBlock,EliminateTag,fx,ElimSound
    /// EliminateTag is an EliminateData id, fx a BlockEffectData id.
    /// </summary>
    public class PanBlockData : CSVData
    {
        private string m_description;
        private string m_name;
        private int m_score;
        private int m_targetScore;
        private bool m_canUseFan;
        private bool m_canPlaceBlock;
        private int m_eliminateDataID;
        private int m_fxID;
        private string m_ElimSound;

        /// <summary>
        /// The objects resolved from m_eliminateDataID and m_fxID; the getters expose these, not
        /// the ids.
        /// </summary>
        private CoreEliminateData m_eliminateData;
        private BlockEffectData m_effectData;

        /// <summary>
        /// The empty defaults keep EliminateData and EffectData non-null when a row's ids find no
        /// data.
        /// </summary>
        public PanBlockData()
        {
            m_description = string.Empty;
            m_name = string.Empty;
            m_ElimSound = string.Empty;
            m_eliminateData = new CoreEliminateData();
            m_effectData = new BlockEffectData();
        }

        public string Name
        {
            get { return m_name; }
        }

        public int Score
        {
            get { return m_score; }
        }

        public int TargetScore
        {
            get { return m_targetScore; }
        }

        public bool CanUseFan
        {
            get { return m_canUseFan; }
        }

        public bool CanPlaceBlock
        {
            get { return m_canPlaceBlock; }
            // The only settable field; CopyDataFrom carries its current value, not the parsed one,
            // into a copy.
            set { m_canPlaceBlock = value; }
        }

        public CoreEliminateData EliminateData
        {
            get { return m_eliminateData; }
        }

        public BlockEffectData EffectData
        {
            get { return m_effectData; }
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
            m_targetScore = CSV.GetInt;
            m_canUseFan = CSV.GetBool;
            m_canPlaceBlock = CSV.GetBool;
            m_eliminateDataID = CSV.GetInt;
            m_fxID = CSV.GetInt;
            m_ElimSound = CSV.GetString;

            // Looked up while parsing, so the eliminate and effect tables must already be loaded
            // for these references to resolve; otherwise the defaults stay.
            CoreEliminateData eliminateData = EliminateDataManager.Instance.GetData(m_eliminateDataID);
            if (eliminateData != null)
            {
                m_eliminateData = eliminateData;
            }
            BlockEffectData effectData = BlockEffectDataManager.Instance.GetData(m_fxID);
            if (effectData != null)
            {
                m_effectData = effectData;
            }
            return true;
        }

        /// <summary>
        /// Copies a table row into this runtime instance (its EliminateData is changed as the block is hit).
        /// </summary>
        public void CopyDataFrom(PanBlockData data)
        {
            // A null source leaves this instance unchanged.
            if (data == null)
            {
                return;
            }
            m_Id = data.Id;
            m_description = data.m_description;
            m_name = data.Name;
            m_score = data.Score;
            m_targetScore = data.TargetScore;
            m_canUseFan = data.CanUseFan;
            m_canPlaceBlock = data.CanPlaceBlock;
            m_eliminateDataID = data.m_eliminateDataID;
            m_fxID = data.m_fxID;
            m_ElimSound = data.ElimSound;
            // New objects filled by CopyDataFrom, so this instance does not share the source row's
            // eliminate and effect objects.
            m_eliminateData = new CoreEliminateData();
            m_eliminateData.CopyDataFrom(data.EliminateData);
            m_effectData = new BlockEffectData();
            m_effectData.CopyDataFrom(data.EffectData);
        }
    }
}
