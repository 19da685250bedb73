/*
 * Records the route a falling block takes across the pan as an ordered list of nodes, with each
 * node's world position and coordinate kept in parallel lists. Routes are built with AddNode or
 * SetNodes, checked step by step with CanFallCross, and can take in another path through
 * MergePath, which also moves its FromBlock. DoBeforeHandler adds the extra nodes needed where the
 * route passes from a transporter exit to an entrance. It then reverses the route and stores the
 * index triples of those crossings in TransPair. The transporter helpers read cell types from the
 * pan's PanBlockArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class FallPathNode
    {
        public Coordinate Coord;
        public Direction Dir;

        public FallPathNode(Coordinate coord, Direction dir)
        {
            Coord = coord;
            Dir = dir;
        }
    }

    /// <summary>
    /// //记录块掉落的路径
    /// </summary>

    public class FallPath
    {
        private CoreBlockPan m_pan;
        private int m_depth;
        public CoreBlock FromBlock;
        public Coordinate RootCoord;

        /// <summary>
        /// AddNode and RemoveNodeAt keep m_nodes, m_vectors and m_coords aligned by index.
        /// </summary>
        private List<FallPathNode> m_nodes = new List<FallPathNode>();
        private List<Vector3> m_vectors = new List<Vector3>();
        private List<Coordinate> m_coords = new List<Coordinate>();
        /// <summary>
        /// Each entry is {entrance node, downBegin node, upEnd node} as indices into the reversed
        /// node list, filled by DoBeforeHandler.
        /// </summary>
        private List<int[]> m_transPair = new List<int[]>();


        public FallPath(CoreBlockPan pan)
        {
            m_pan = pan;
        }


        public List<FallPathNode> Nodes
        {
            get { return m_nodes; }
        }

        public int Depth
        {
            get { return m_depth; }
            set { m_depth = value; }
        }


        public List<Vector3> Vector3s
        {
            get { return m_vectors; }
        }

        public List<Coordinate> Coords
        {
            get { return m_coords; }
        }
        public List<int[]> TransPair
        {
            get { return m_transPair; }
        }


        public void SetNodes(List<FallPathNode> nodeList)
        {
            // Clears the current lists and rebuilds them through AddNode, so positions and
            // coordinates are recomputed from the given nodes.
            if (m_nodes.Count > 0)
            {
                m_nodes.Clear();
                m_vectors.Clear();
                m_coords.Clear();
            }

            for (int i = 0; i < nodeList.Count; ++i)
            {
                FallPathNode node = nodeList[i];
                AddNode(node);
            }
        }

        public void AddNode(Coordinate coord, Direction dir = Direction.Up)
        {
            FallPathNode node = new FallPathNode(coord, dir);
            AddNode(node);
        }

        /// <summary>
        /// Appends the node, its world position from CoreUtility.CoordinateToPosition and its
        /// coordinate, so all three lists grow at the same index.
        /// </summary>
        public void AddNode(FallPathNode node)
        {
            m_nodes.Add(node);
            m_vectors.Add(CoreUtility.CoordinateToPosition(node.Coord));
            m_coords.Add(node.Coord);

        }

        /// <summary>
        /// Removes the same index from all three lists, and an index out of range throws at the
        /// first RemoveAt.
        /// </summary>
        public void RemoveNodeAt(int index)
        {
            m_nodes.RemoveAt(index);
            m_vectors.RemoveAt(index);
            m_coords.RemoveAt(index);

        }

        //从顶到底
        public bool IsDownTransIn(Coordinate coord)
        {
            // The cell at y + 1 counts as under coord; returns true when that cell is on the board
            // and its transporter type is an entrance.
            Coordinate under = coord + new Coordinate(0, 1);

            if (CoreUtility.ValidCoordinate(under))
            {
                CorePanBlock underBlock = m_pan.PanBlockArray[under.x, under.y];
                if (underBlock != null && CoreDefine.IsTransporterIn(underBlock.TransporterType))
                {
                    return true;
                }
            }
            return false;

        }

        public bool IsUpTransOut(TransporterType type, Coordinate coord)
        {
            // Checks the cell at y - 1 for an exit whose type CoreDefine.IsTransporterMatch pairs
            // with type.
            Coordinate upCoord = coord + new Coordinate(0, -1);
            if (CoreUtility.ValidCoordinate(upCoord))
            {
                CorePanBlock underBlock = m_pan.PanBlockArray[upCoord.x, upCoord.y];
                if (underBlock != null && CoreDefine.IsTransporterOut(underBlock.TransporterType)
                    && CoreDefine.IsTransporterMatch(type, underBlock.TransporterType)
                    )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike IsDownTransIn and IsUpTransOut, this method and IsTransOut test the cell at coord
        /// itself.
        /// </summary>
        public bool IsTransIn(Coordinate coord)
        {
            if (CoreUtility.ValidCoordinate(coord))
            {
                CorePanBlock underBlock = m_pan.PanBlockArray[coord.x, coord.y];
                if (underBlock != null && CoreDefine.IsTransporterIn(underBlock.TransporterType))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsTransOut(Coordinate coord)
        {
            if (CoreUtility.ValidCoordinate(coord))
            {
                CorePanBlock underBlock = m_pan.PanBlockArray[coord.x, coord.y];
                if (underBlock != null && CoreDefine.IsTransporterOut(underBlock.TransporterType))
                {
                    return true;
                }
            }
            return false;
        }

        //判断块能不能路过，即新的节点与之前的节点如果都在包络里，那么能否从之前掉到新节点，与从新节点能否掉到之前的节点
        public bool CanFallCross(Coordinate coord)
        {
            bool fallCoord = false;
            bool fallPre = false;
            bool IsCross = false;
            Coordinate newCoord = coord;
            // With an empty path, the new node is judged by the pan-wide check alone.
            if (m_nodes.Count == 0)
            {
                fallPre = true;
                fallCoord = true;
            }
            else
            {
                Coordinate pre = m_nodes[m_nodes.Count - 1].Coord;
                if (m_pan.InEnvelop(pre))
                {
                    // When both ends are inside the envelope, the two coordinate chains must agree
                    // that a block can pass between the last node and the new one, in both
                    // directions.
                    if (m_pan.InEnvelop(newCoord))
                    {
                        CoreCoordChain preChain = m_pan.CoordChain[pre.x, pre.y];
                        CoreCoordChain newChain = m_pan.CoordChain[newCoord.x, newCoord.y];
                        fallCoord = preChain.CanFallFrom(newCoord);
                        fallPre = newChain.CanFallTo(pre);
                    }
                    else
                    {

                        // When the new node is outside the envelope, only a straight step to y + 1
                        // is accepted. For example, a last node of (3,4) accepts (3,5) but not
                        // (4,5).
                        fallCoord = true;
                        fallPre = (newCoord - pre == new Coordinate(0, 1)) ? true : false;
                    }

                }
                else
                {
                    // When the last node is outside the envelope, no adjacency rule applies.
                    fallCoord = true;
                    fallPre = true;
                }

            }
            // The pan's own CanFallCross must pass in every case.
            IsCross = m_pan.CanFallCross(newCoord);
            return fallCoord && fallPre && IsCross;
        }


        /// <summary>
        /// 将覆盖层掉落路径的index记录下来，加入覆盖层传送转化节点，并且记录(头部)
        /// </summary>
        public void DoBeforeHandler()
        {
            List<FallPathNode[]> transPairs = new List<FallPathNode[]>();

            //传送
            int index = 0;
            // Count is read again on each pass because the loop inserts nodes. An exit followed by
            // an entrance becomes exit, upEnd, downBegin, entrance, and index += 4 moves past the
            // entrance node.
            while (index < m_nodes.Count - 1)
            {
                Coordinate coord = m_nodes[index].Coord;
                Coordinate downCoord = m_nodes[index + 1].Coord;

                if (m_pan.IsTransporterOutCoord(coord) && m_pan.IsTransporterInCoord(downCoord))
                {
                    FallPathNode[] pair = new FallPathNode[3];

                    // downBegin is the cell above the entrance and upEnd the cell below the exit,
                    // both with Direction Up. For example, exit (2,3) and entrance (5,2) give
                    // upEnd (2,4) and downBegin (5,1).
                    Coordinate coordaxiasA = downCoord + new Coordinate(0, -1);
                    FallPathNode downBegin = new FallPathNode(coordaxiasA, Direction.Up);


                    Coordinate coordaxiasB = coord + new Coordinate(0, 1);
                    FallPathNode upEnd = new FallPathNode(coordaxiasB, Direction.Up);

                    pair[0] = m_nodes[index + 1];
                    pair[1] = downBegin;
                    pair[2] = upEnd;
                    //当掉落块到下一个出口的时候，那么要避免被传送，所以需要覆盖层下来
                    transPairs.Add(pair);

                    m_nodes.Insert(index + 1, upEnd);
                    m_vectors.Insert(index + 1, CoreUtility.CoordinateToPosition(upEnd.Coord));

                    m_nodes.Insert(index + 2, downBegin);
                    m_vectors.Insert(index + 2, CoreUtility.CoordinateToPosition(downBegin.Coord));


                    index += 4;
                }
                else
                {
                    index++;
                }
            }

            //倒置
            m_nodes.Reverse();
            m_vectors.Reverse();
            m_coords.Reverse();

            // IndexOf finds the stored node objects by reference, since FallPathNode does not
            // override Equals. For example, A(exit), B(entrance), C becomes A, U, D, B, C, which
            // reverses to C, B, D, U, A and gives the triple {1,2,3}.
            for (int i = 0; i < transPairs.Count; ++i)
            {
                int[] pair = new int[3];
                pair[0] = m_nodes.IndexOf(transPairs[i][0]);
                pair[1] = m_nodes.IndexOf(transPairs[i][1]);
                pair[2] = m_nodes.IndexOf(transPairs[i][2]);

                m_transPair.Add(pair);

            }
            // The triples are reversed as well, so they follow the reversed path order.
            m_transPair.Reverse();
        }

        /// <summary>
        /// Appends the other path's lists after this one's. It takes that path's FromBlock,
        /// replacing this path's own, and sets the source's to null so only one path keeps the
        /// block.
        /// </summary>
        public void MergePath(FallPath path)
        {
            m_nodes.AddRange(path.Nodes);
            m_vectors.AddRange(path.Vector3s);
            m_coords.AddRange(path.Coords);


            FromBlock = path.FromBlock;
            path.FromBlock = null;
        }


        /// <summary>
        /// Joins the coordinates using Coordinate's string form and writes them as a single log
        /// line.
        /// </summary>
        public void Print()
        {
            string tmp = "Path: ";
            for (int index = 0; index < m_coords.Count; ++index)
            {
                tmp += m_coords[index];
            }
            PelviRio.GameDebug.Log(tmp);
        }

    }
}
