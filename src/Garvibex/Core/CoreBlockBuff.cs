/*
 * Holds a buff placed on a grid cell. The constructor copies the buff template for the given ID
 * from BlockBuffDataManager and takes its own copy of the coordinate, and ID, Coord and Data
 * expose them read-only.
 */
using UnityEngine;

namespace Garvibex.Core
{
    public class CoreBlockBuff : ICollectable
    {
        public CoreBlockBuff(int id, Coordinate coord)
        {
            var data = BlockBuffDataManager.Instance.GetData(id);
            m_data = new BlockBuffData();
            m_data.CopyDataFrom(data);

            m_coord = new Coordinate(coord);
        }

        private BlockBuffData m_data;
        public int ID
        {
            get
            {
                return m_data.Id;
            }
        }

        private Coordinate m_coord;
        public Coordinate Coord
        {
            get
            {
                return m_coord;
            }
        }

        public BlockBuffData Data
        {
            get
            {
                return m_data;
            }
        }
    }
}
