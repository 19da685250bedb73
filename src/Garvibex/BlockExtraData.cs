/*
 * One block extra row with prefab, name, depth and direction read from CSV. Direction is the only
 * settable value. CopyDataFrom lets an existing instance take over another row's data.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// BlockUI数据
    /// </summary>
	public class BlockExtraData : CSVData
    {
        private string m_description;
        private string m_prefab;
        private string m_name;
        private int m_depth;
        private Direction m_direction;

		public BlockExtraData()
        {
        }          

        public string Prefab
        {
            get { return m_prefab; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public int Depth
        {
            get { return m_depth; }
        }

        public Direction Direction
        {
            get { return m_direction; }
            set { m_direction = value; }
        }
        
        /// <summary>
        /// Column order is id, description, prefab, name, depth, direction; the direction is cast
        /// from its integer.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;

            m_description = CSV.GetString;
            m_prefab = CSV.GetString;
            m_name = CSV.GetString;
            m_depth = CSV.GetInt;

            m_direction = (Direction)CSV.GetInt;

            return ret;
        }

        /// <summary>
        /// 拷贝重生时数据
        /// </summary>
		public void CopyDataFrom(BlockExtraData data)
        {
            // Everything except the description is copied, including any direction changed through
            // the setter.
            m_Id = data.Id;

            m_prefab = data.Prefab;
            m_name = data.Name;
            m_depth = data.Depth;

            m_direction = data.Direction;
        }
    }
}
