/*
 * Tracks moving pan tiles on a PANWIDTH by PANHEIGHT grid loaded from the pan config with its rows
 * flipped. A move takes two calls: DoMovePan empties the source cell, parking its pan block and
 * block in the MovePanData and removing the coordinate from ValidCoords, and MoveEnd later places
 * them at the target and puts the data back on the grid. Perform snapshots the grid so
 * IsCoordinateHadMovePanBeforeMove can answer for the state before the moves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class CoreMovePanManager
    {
        private int                     m_MoveRound;

        private MovePanData[,]        m_HadMovePan;
        private MovePanData[,]        m_HadMovePanCopy;
    
        private CoreBlockPan  m_Pan;
        private List<MovePanData>       m_InMoveingPan = new List<MovePanData>();

        public CoreMovePanManager(CoreBlockPan pan)
        {
            m_Pan           = pan;
            // The grid must exist before ClearData, which reads and writes it; ClearData also
            // reads the pan config, so the pan must already have one.
            m_HadMovePan    = new MovePanData[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            ClearData();
        }

        public int MoveRound
        {
            get { return m_MoveRound; }
            set { m_MoveRound = value; }
        }

        public List<MovePanData> InMoveingPan       { get { return m_InMoveingPan; } }

        public void Reset()
        {
            ClearData();
        }

        private void ClearData()
        {
            m_InMoveingPan.Clear();
            MoveRound = 0;
            List<MovePanData> data = m_Pan.PanConfig.AllMovePanData;
            for(int x = 0; x < CoreDefine.PANWIDTH; x++)
            {
                for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
                {
                    Coordinate coord = new Coordinate(x, y);

                    MovePanData pan = m_HadMovePan[coord.x, coord.y];
                    if (pan != null)
                    {
                        // Tiles from an earlier load have their objects despawned before the grid
                        // is rebuilt.
                        PelviRio.Singleton<AssetManager>.Instance.DeSpawn(pan.MovePanObj);
                    }
                    m_HadMovePan[coord.x, coord.y] = null;
                }
            }

            for (int i = 0; i < data.Count; i++)
            {
                MovePanData movePan     = data[i];
                MovePanData newMovePan  = new MovePanData(movePan);
                // Config rows count the other way: y becomes PANHEIGHT - 1 - y, so with a height
                // of 9 config row 0 lands on row 8.
                newMovePan.Coord.y      = CoreDefine.PANHEIGHT - 1 - movePan.Coord.y;
                m_HadMovePan[newMovePan.Coord.x, newMovePan.Coord.y] = new MovePanData(newMovePan);
            }
        }

        public bool IsCoordinateHadMovePan(Coordinate coord)
        {
            return m_HadMovePan[coord.x, coord.y] != null;
        }

        public MovePanData GetMovePanDataInCoordinate(Coordinate coord)
        {
            return m_HadMovePan[coord.x, coord.y];
        }

        public bool CheckMove()
        {
            // True whenever the config lists any moving pan, whatever the grid currently holds.
            return m_Pan.PanConfig.AllMovePanData.Count > 0;
        }

        public void Perform()
        {
            // Array.Clone is shallow: the copy shares the MovePanData objects and records only
            // which cells were filled. Perform must run before IsCoordinateHadMovePanBeforeMove,
            // which reads this copy.
            m_HadMovePanCopy = (MovePanData[,]) m_HadMovePan.Clone();
        }

        public bool IsCoordinateHadMovePanBeforeMove(Coordinate coord)
        {
            return m_HadMovePanCopy[coord.x, coord.y] != null;
        }

        public void DoMovePan(Coordinate old, Coordinate to)
        {
            MovePanData data        = m_HadMovePan[old.x, old.y];
            m_HadMovePan[old.x, old.y] = null;
            
            CorePanBlock   panBlock    = m_Pan.PanBlockArray[old.x, old.y];
            CoreBlock      block       = m_Pan.BlockArray[old.x, old.y];

            m_Pan.PanBlockArray[old.x, old.y] = new CorePanBlock(PanBlockType.Empty, TransporterType.None, old);
            m_Pan.BlockArray[old.x, old.y]    = null;
            // Until MoveEnd, the old cell holds an empty pan block and no block, and it is not a
            // valid coordinate.
            m_Pan.ValidCoords.Remove(old);
            
            data.InMoveProgress(to, panBlock, block);
            m_InMoveingPan.Add(data);
        }

        public void MoveEnd(MovePanData data)
        {
            // MoveEnd must receive data that was earlier passed to DoMovePan, because it reads the
            // pan block and block parked there.
            m_HadMovePan[data.MoveToCoord.x, data.MoveToCoord.y] = data;
            
            m_Pan.MovePanBlock(data.MoveToPanBlock, data.Coord, data.MoveToCoord);
            
            if (data.MoveToBlock!= null)
            {
                m_Pan.SetBlock(data.MoveToBlock, data.MoveToCoord);
            }

            data.MoveEnd();
            m_InMoveingPan.Remove(data);
        }

        



    }
}
