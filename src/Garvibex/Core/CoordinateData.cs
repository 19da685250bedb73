/*
 * Parses an item into a Coordinate. The two GetInt reads run left to right, so the first field is
 * x and the second y.
 */
using Garvibex;

namespace Garvibex.Core
{
    // A cell read from a table: x, then y.
    public class CoordinateData : CSVData
    {
        private Coordinate m_Coord = Coordinate.Default;

        public Coordinate Coord
        {
            get { return m_Coord; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Coord = new Coordinate(CSV.GetInt, CSV.GetInt);
            return true;
        }
    }
}
