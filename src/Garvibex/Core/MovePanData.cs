using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// A pan cell that moves around the board: where it is, the steps it cycles through,
    /// and what it carries while it is moving.
    /// </summary>
    public class MovePanData
    {
        private Coordinate m_coord;
        private Coordinate m_moveToCoord;
        private List<Coordinate> m_moveProgress = new List<Coordinate>();
        private CorePanBlock m_moveToPanBlock;
        private CoreBlock m_moveToBlock;
        private GameObject m_movePanObj;

        public MovePanData()
        {
            m_coord = new Coordinate();
            // Same cell as m_coord, but a separate instance.
            m_moveToCoord = new Coordinate(m_coord);
        }

        public MovePanData(Coordinate coord, List<Coordinate> moveProgress)
        {
            m_coord = new Coordinate(coord);
            // Destination starts on the pan's own cell, so no move is pending; moveProgress must
            // not be null.
            m_moveToCoord = new Coordinate(coord);
            for (int i = 0; i < moveProgress.Count; i++)
            {
                m_moveProgress.Add(new Coordinate(moveProgress[i]));
            }
        }

        /// <summary>
        /// Coordinates and the step list get fresh instances, so moving one copy never shifts the
        /// other; the carried blocks and pan object stay shared.
        /// </summary>
        public MovePanData(MovePanData other)
        {
            m_coord = new Coordinate(other.m_coord);
            m_moveToCoord = new Coordinate(other.m_moveToCoord);
            for (int i = 0; i < other.m_moveProgress.Count; i++)
            {
                m_moveProgress.Add(new Coordinate(other.m_moveProgress[i]));
            }
            m_moveToPanBlock = other.m_moveToPanBlock;
            m_moveToBlock = other.m_moveToBlock;
            m_movePanObj = other.m_movePanObj;
        }

        /// <summary>
        /// Where the pan is (before a move ends).
        /// </summary>
        public Coordinate Coord { get { return m_coord; } }

        /// <summary>
        /// Where the pan goes in the current move.
        /// </summary>
        public Coordinate MoveToCoord { get { return m_moveToCoord; } }

        /// <summary>
        /// The offsets the pan moves by, one per move round, cycling.
        /// </summary>
        public List<Coordinate> MoveProgress { get { return m_moveProgress; } }

        public CorePanBlock MoveToPanBlock { get { return m_moveToPanBlock; } }

        public CoreBlock MoveToBlock { get { return m_moveToBlock; } }

        public GameObject MovePanObj { get { return m_movePanObj; } set { m_movePanObj = value; } }

        /// <summary>
        /// Starts a move to the coordinate, carrying the pan block and block lifted from the old cell.
        /// </summary>
        public void InMoveProgress(Coordinate to, CorePanBlock panBlock, CoreBlock block)
        {
            // Copied so later changes to the caller's coordinate leave the destination alone.
            m_moveToCoord = new Coordinate(to);
            m_moveToPanBlock = panBlock;
            m_moveToBlock = block;
        }

        /// <summary>
        /// Ends the move: the pan now stands on its destination and carries nothing.
        /// </summary>
        public void MoveEnd()
        {
            // A fresh instance keeps Coord and MoveToCoord separate; MoveToCoord keeps its value,
            // so both name the same cell until the next InMoveProgress.
            m_coord = new Coordinate(m_moveToCoord);
            m_moveToPanBlock = null;
            m_moveToBlock = null;
        }
    }
}
