/*
 * Represents an extra element on a grid cell. The constructor copies the extra template for the ID
 * from BlockExtraDataManager and copies the coordinate. It then computes NextCoord once, as that
 * coordinate plus the offset for the template's Direction, so later changes to the data do not
 * move NextCoord.
 */
using UnityEngine;

namespace Garvibex.Core
{
    public class CoreBlockExtra : ICollectable
    {
        public CoreBlockExtra(CoreBlockPan pan, int id, Coordinate coord)
        {
            var data = BlockExtraDataManager.Instance.GetData(id);
            m_blockExtraData = new BlockExtraData();
            m_blockExtraData.CopyDataFrom(data);

            m_coord = new Coordinate(coord);
            var offset = CoreUtility.GetCoordOffset(m_blockExtraData.Direction);
            m_nextCoord = m_coord + offset;
        }

        private BlockExtraData m_blockExtraData;
        public int ID
        {
            get
            {
                return m_blockExtraData.Id;
            }
        }

        public BlockExtraData ExtraData
        {
            get
            {
                return m_blockExtraData;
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
        
        private Coordinate m_nextCoord;
        public Coordinate NextCoord
        {
            get
            {
                return m_nextCoord;
            }
        }
        
    }
}
