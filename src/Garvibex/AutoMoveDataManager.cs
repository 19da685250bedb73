/*
 * Singleton table of CoreAutoMoveData rows, each pairing an id and description with an
 * AutoMoveType and a MovePattern read from CSV. CopyDataFrom lets an existing instance take over
 * another row's id, type and pattern.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Block运动行为数据管理
    /// </summary>
    public class AutoMoveDataManager : GameDataBase<CoreAutoMoveData>
    {
        private AutoMoveDataManager() { }
        private static AutoMoveDataManager m_Instance = new AutoMoveDataManager();

        public static AutoMoveDataManager Instance
        {
            get { return m_Instance; }
        }
    }

    public class CoreAutoMoveData : CSVData
    {
        private string m_description;
        private AutoMoveType m_autoMoveType;
        private MovePattern m_movePat;

        public CoreAutoMoveData() { }

        public AutoMoveType MoveType
        {
            get { return m_autoMoveType; }
        }

        public MovePattern MovePat
        {
            get { return m_movePat; }
        }

        /// <summary>
        /// Column order is id, description, move type, move pattern; the enums are cast from raw
        /// integers.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;

            m_description = CSV.GetString;
            m_autoMoveType = (AutoMoveType)CSV.GetInt;
            m_movePat = (MovePattern)CSV.GetInt;

            return ret;
        }

        /// <summary>
        /// The id, move type and pattern are copied; the description is not.
        /// </summary>
        public void CopyDataFrom(CoreAutoMoveData data)
        {
            m_Id = data.Id;

			m_autoMoveType = data.MoveType;
			m_movePat = data.MovePat;
        }
    }
}
