/*
 * One block definition row that ties together the movement, matching, elimination, explosion, turn
 * and effect records stored by other managers. ParseCSV reads the ids and looks each record up
 * through its manager, so those tables need loading first for the references to resolve.
 * CopyDataFrom overwrites this instance with another's values, copying sub-records field by field
 * into the objects it already holds rather than swapping references.
 */
using UnityEngine;

namespace Garvibex
{
    public class BlockBuffData : CSVData
    {
        private string m_description;
        private string m_prefab;
        private string m_name;
        private string m_editorName;
        private int m_moveDataID;
        private int m_matchDataID;
        private int m_eliminateDataID;
        private int m_explodeDataID;
        private bool m_canCollect;
        private int m_turnDataID;
        private bool m_relocate;
		private int m_score;
        private int m_targetScore;
        private bool m_canUseFan;
        private int m_fxID;
        private int m_flyFxID;
        private string m_ElimSound;

        /// <summary>
        /// The constructor fills these with fresh empty objects, so CopyDataFrom always has targets
        /// on an instance that was never parsed.
        /// </summary>
        private CoreMoveData m_moveData;
        private CoreMatchData m_matchData;
        private CoreEliminateData m_eliminateData;
        private CoreExplodeData m_explodeData;
        private CoreTurnData m_turnData;
        private BlockEffectData m_effectData;
        private BlockEffectData m_flyEffectData;
        public BlockBuffData()
        {
            m_prefab = string.Empty;
            m_name = string.Empty;
            m_editorName = string.Empty;
            m_description = string.Empty;
            m_editorName = string.Empty;
            m_canCollect = false;
            m_relocate = false;

			m_moveData = new CoreMoveData();
            m_matchData = new CoreMatchData();
            m_eliminateData = new CoreEliminateData();
            m_explodeData = new CoreExplodeData();
            m_turnData = new CoreTurnData();
            m_effectData = new BlockEffectData();
            m_flyEffectData = new BlockEffectData();
            m_ElimSound = string.Empty;
        }          

        public string Prefab
        {
            get { return m_prefab; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string EditorName
        {
            get { return m_editorName; }
        }

		public CoreMoveData MoveData
		{
            get { return m_moveData; }
		}

        public CoreMatchData MatchData
        {
            get { return m_matchData; }
        }
        
        public CoreEliminateData EliminateData
        {
            get { return m_eliminateData; }
        }

        public CoreExplodeData ExplodeData
        {
            get { return m_explodeData; }
            set { m_explodeData = value; }
        }

        public CoreTurnData TurnData
        {
            get { return m_turnData; }
        }

        public bool CanCollect
        {
            get { return m_canCollect; }
        }

        public bool Relocate
        {
            get { return m_relocate; }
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

        public BlockEffectData EffectData
        {
            get { return m_effectData; }
        }

        public BlockEffectData FlyEffectData
        {
            get { return m_flyEffectData; }
        }

        public string ElimSound
        {
            get { return m_ElimSound; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;

            m_description = CSV.GetString;
            m_prefab = CSV.GetString;
            m_name = CSV.GetString;
            m_editorName = CSV.GetString;
            m_moveDataID = CSV.GetInt;
            m_matchDataID = CSV.GetInt;
            m_eliminateDataID = CSV.GetInt;
            m_explodeDataID = CSV.GetInt;
            m_canCollect = CSV.GetBool;
            m_turnDataID = CSV.GetInt;
            m_relocate = CSV.GetBool;
            m_score = CSV.GetInt;
            m_targetScore = CSV.GetInt;
            m_canUseFan = CSV.GetBool;
            m_fxID = CSV.GetInt;
            m_flyFxID = CSV.GetInt;
            m_ElimSound = CSV.GetString;

			// The lookups replace the constructor's empty objects with whatever the other managers
			// return for each id. Afterwards these fields hold those managers' objects.
			m_moveData = MoveDataManager.Instance.GetData(m_moveDataID);
            m_matchData = MatchDataManager.Instance.GetData(m_matchDataID);
            m_eliminateData = EliminateDataManager.Instance.GetData(m_eliminateDataID);
            m_explodeData = ExplodeDataManager.Instance.GetData(m_explodeDataID);
            m_turnData = TurnDataManager.Instance.GetData(m_turnDataID);
            m_effectData = BlockEffectDataManager.Instance.GetData(m_fxID);
            m_flyEffectData = BlockEffectDataManager.Instance.GetData(m_flyFxID);
            return ret;
        }

        /// <summary>
        /// 拷贝重生时数据
        /// </summary>
        public void CopyDataFrom(BlockBuffData data)
        {
			m_prefab = data.Prefab;

			// Each sub-record copies into its existing object, so the references held here stay
			// the same and only their contents change.
			m_moveData.CopyDataFrom(data.MoveData);
            m_matchData.CopyDataFrom(data.MatchData);
            m_eliminateData.CopyDataFrom(data.EliminateData);
            m_explodeData.CopyDataFrom(data.ExplodeData);
            m_turnData.CopyDataFrom(data.TurnData);
            m_effectData.CopyDataFrom(data.EffectData);
            m_flyEffectData.CopyDataFrom(data.FlyEffectData);

			// The description, ElimSound and the raw sub-record ids are not copied.
			m_Id = data.Id;
			m_name = data.Name;
            m_editorName = data.EditorName;
			m_canCollect = data.CanCollect;
            m_relocate = data.Relocate;
			m_score = data.Score;
            m_targetScore = data.TargetScore;
            m_canUseFan = data.CanUseFan;
        }
    }
}
