/*
 * Scans the pan's block grid to find, for each row and column, the outermost cells that are
 * neither Empty nor Wall, and exposes that outline for position tests and index conversion. Init
 * clears and rebuilds the row and column maps and four overall bounds from m_pan.PanBlockArray,
 * which is indexed [column, row]. Until Init runs, the maps are empty and the bounds are zero.
 * InEnvelop, UnderEnvelop and UponEnvelop test a coordinate against the maps. The Get methods list
 * the map keys or edge cells, and RowToCoordinate and ColumnToCoordinate turn an ordinal among
 * recorded rows or columns into a real index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class CoreEnvelop
    {
        private int m_left;
        private int m_right;
        private int m_down;
        private int m_up;

        /// <summary>
        /// Maps a row index to (x = leftmost playable column, y = rightmost playable column). Rows
        /// with no playable cell get no entry.
        /// </summary>
        private Dictionary<int, Coordinate> m_rows = new Dictionary<int, Coordinate>();
        /// <summary>
        /// Maps a column index to (x = largest playable row index, y = smallest playable row
        /// index).
        /// </summary>
        private Dictionary<int, Coordinate> m_column = new Dictionary<int, Coordinate>();

        private CoreBlockPan m_pan;

        public CoreEnvelop(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<int, Coordinate> Rows
        {
            get { return m_rows; }
        }

        public Dictionary<int, Coordinate> Columns
        {
            get { return m_column; }
        }
        public int Left
        {
            get { return m_left; }
        }

        public int Right
        {
            get { return m_right; }
        }

        public int Down
        {
            get { return m_down; }
        }

        public int Up
        {
            get { return m_up; }
        }

        public void Init()
        {
            m_rows.Clear();
            m_column.Clear();
            // These start as out-of-range values so the first playable cell found replaces them,
            // and they stay that way on a pan with no playable cell. After the scans, m_up holds
            // the largest playable row index and m_down the smallest.
            m_left = CoreDefine.PANWIDTH;
            m_right = -1;
            m_up = -1;
            m_down = CoreDefine.PANHEIGHT;

            Coordinate defaultCoord = Coordinate.Default;

            for (int column = 0; column < CoreDefine.PANWIDTH; column++)
            {
                Coordinate columnCoord = Coordinate.Default;

                //up
                for (int row = CoreDefine.PANHEIGHT - 1; row >= 0; row--)
                {
                    CorePanBlock block = m_pan.PanBlockArray[column, row];
                    if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                    {
                        columnCoord.x = row;

                        m_up = (row > m_up) ? row : m_up;

                        break;
                    }
                }

                //down
                for (int row = 0; row < CoreDefine.PANHEIGHT; row++)
                {
                    CorePanBlock block = m_pan.PanBlockArray[column, row];
                    if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                    {
                        columnCoord.y = row;

                        m_down = (row < m_down) ? row : m_down;

                        break;
                    }
                }
                // A column where no cell passed the test keeps Coordinate.Default and is left out
                // of m_column.
                if (columnCoord != defaultCoord)
                {
                    m_column.Add(column, columnCoord);
                }
            }

            for (int row = 0; row < CoreDefine.PANHEIGHT; row++)
            {
                Coordinate rowCoord = Coordinate.Default;

                //left
                for (int column = 0; column < CoreDefine.PANWIDTH; column++)
                {
                    CorePanBlock block = m_pan.PanBlockArray[column, row];
                    if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                    {
                        rowCoord.x = column;

                        m_left = (column < m_left) ? column : m_left;
                        break;
                    }
                }

                //right
                for (int column = CoreDefine.PANWIDTH - 1; column >= 0; column--)
                {
                    CorePanBlock block = m_pan.PanBlockArray[column, row];
                    if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                    {
                        rowCoord.y = column;
                        m_right = (column > m_right) ? column : m_right;

                        break;
                    }
                }
                if (rowCoord != defaultCoord)
                {
                    m_rows.Add(row, rowCoord);
                }
            }

        }

        /// <summary>
        /// True when the column is recorded and coord is either inside the envelope or its row plus
        /// one is recorded. That second test does not check coord.x against that row's span.
        /// </summary>
        public bool UnderEnvelop(Coordinate coord)
        {
            if (m_column.ContainsKey(coord.x) == false)
            {
                return false;
            }
            if (InEnvelop(coord) == true)
            {
                return true;
            }
            if (m_rows.ContainsKey(coord.y + 1))
            {
                return true;
            }
            return false;
        }

        public bool InEnvelop(Coordinate coord)
        {
            // Inside means within its row's recorded horizontal span and its column's vertical
            // span, so gaps between the outer cells still count. For example, with m_rows[3] =
            // (0,5) and m_column[2] = (6,1), the cell (2,3) is inside because 0 <= 2 <= 5 and 1 <=
            // 3 <= 6.
            if (m_rows.ContainsKey(coord.y) && m_rows[coord.y].y >= coord.x
                && m_rows[coord.y].x <= coord.x && m_column.ContainsKey(coord.x)
                && m_column[coord.x].x >= coord.y && m_column[coord.x].y <= coord.y)
            {
                return true;
            }
            return false;
        }

        public bool UponEnvelop(Coordinate coord)
        {
            // True when coord.y exceeds the largest playable row index recorded for its column.
            return m_column.ContainsKey(coord.x) && m_column[coord.x].x < coord.y;
        }


        public List<int> GetValidRows()
        {
            // Keys come in dictionary order, which is not sorted, so callers needing order must
            // sort.
            List<int> ret = new List<int>(m_rows.Keys);
            return ret;
        }

        public List<int> GetValidColumns()
        {
            List<int> ret = new List<int>(m_column.Keys);
            return ret;
        }

        //获取从上到下这块包络的所有坐标
        public List<Coordinate> GetTopCoords()
        {
            // Gives one coordinate per recorded column, at that column's largest playable row
            // index.
            List<Coordinate> tops = new List<Coordinate>();
            foreach (var item in m_column)
            {
                Coordinate tmp = new Coordinate(item.Key, item.Value.x);
                tops.Add(tmp);
            }
            return tops;
        }

        //获取从下到上这块包络的所有坐标
        public List<Coordinate> GetDownCoords()
        {
            // Gives one coordinate per recorded column, at its smallest playable row index.
            List<Coordinate> downs = new List<Coordinate>();
            foreach (var item in m_column)
            {
                Coordinate tmp = new Coordinate(item.Key, item.Value.y);
                downs.Add(tmp);
            }
            return downs;
        }


        /// <summary>
        /// 转化行包络的索引为具体行列
        /// </summary>
        /// <param name="row"></param>
        /// <param name="downToUp"></param>
        /// <returns></returns>
        public int RowToCoordinate(int row, bool downToUp)
        {

            // Sorts the recorded row indices in ascending order, then counts from the front when
            // downToUp is true and from the back otherwise. For example, with rows {1,2,4,5},
            // ordinal 0 gives 1 with downToUp and 5 without. An ordinal out of range logs an error
            // and returns 0.
            List<int> cols = new List<int>(m_rows.Keys);
            cols.Sort();

            int trueIndex = -1;
            if (downToUp == true)
            {
                trueIndex = row;

            }
            else
            {
                trueIndex = cols.Count - row - 1;
            }
            if (trueIndex < cols.Count && trueIndex >= 0)
            {
                return cols[trueIndex];
            }

            Debug.LogError("Row to Coordinates Error");

            return 0;

        }

        /// <summary>
        /// 转化列包络的索引为具体行列
        /// </summary>
        /// <param name="column"></param>
        /// <param name="leftToRight"></param>
        /// <returns></returns>
        public int ColumnToCoordinate(int column, bool leftToRight)
        {

            // Uses the same scheme over recorded columns: leftToRight counts from the smallest
            // column index, otherwise from the largest. Out of range logs an error and returns 0.
            List<int> cols = new List<int>(m_column.Keys);
            cols.Sort();

            int trueIndex = -1;
            if (leftToRight == true)
            {
                trueIndex = column;

            }
            else
            {
                trueIndex = cols.Count - column - 1;
            }
            if (trueIndex < cols.Count && trueIndex >= 0)
            {
                return cols[trueIndex];
            }

            Debug.LogError("Error to convert column to coord");

            return 0;

        }


    }
}
