using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// The fall links of one cell of the board: the cells a block may fall from into this cell,
    /// and the cells a block in this cell may fall to (y grows upward, so a block falls to y - 1).
    /// </summary>
    public class CoreCoordChain
    {
        private Coordinate m_coord;
        private List<Coordinate> m_fromCoords = new List<Coordinate>();
        private List<Coordinate> m_toCoords = new List<Coordinate>();

        public CoreCoordChain(Coordinate coord)
        {
            // Only the fall links change after construction; Coord names the same cell for the
            // chain's whole life.
            m_coord = new Coordinate(coord);
        }

        public Coordinate Coord
        {
            get { return m_coord; }
        }

        /// <summary>
        /// This is the live list, so Add calls made on it directly skip the duplicate check in
        /// AddFrom.
        /// </summary>
        public List<Coordinate> FromCoords
        {
            get { return m_fromCoords; }
        }

        public List<Coordinate> ToCoords
        {
            get { return m_toCoords; }
        }

        public void AddFrom(Coordinate coord)
        {
            // A coordinate the list already contains is not added again, so each link is held
            // once.
            if (!m_fromCoords.Contains(coord))
            {
                m_fromCoords.Add(new Coordinate(coord));
            }
        }

        public void AddTo(Coordinate coord)
        {
            if (!m_toCoords.Contains(coord))
            {
                m_toCoords.Add(new Coordinate(coord));
            }
        }

        /// <summary>
        /// Only the links are dropped and Coord is kept, so the chain can be rebuilt for the same
        /// cell.
        /// </summary>
        public void Clear()
        {
            m_fromCoords.Clear();
            m_toCoords.Clear();
        }

        public bool CanFallFrom(Coordinate coord)
        {
            return m_fromCoords.Contains(coord);
        }

        public bool CanFallTo(Coordinate coord)
        {
            return m_toCoords.Contains(coord);
        }
    }
}
