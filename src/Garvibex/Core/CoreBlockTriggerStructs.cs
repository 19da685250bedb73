/*
 * Carries the input and output of block triggers. TriggerInput bundles a block, a count, a size
 * and a match ID, with MatchID staying -1 unless a matchId constructor sets it. TriggerOutput is a
 * plain holder of coordinate, block and pan-block lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class TriggerInput
    {
        public CoreBlock Block;
        public int MatchID;
        public int Count;
        /// <summary>
        /// Defaults to 0 by 0 when no size is passed.
        /// </summary>
        public BlockSize Size = new BlockSize(0, 0);
        Coordinate m_coord = new Coordinate(0, 0);
        public TriggerInput(CoreBlock block, int count)
        {
            Block = block;
            Count = count;
            MatchID = -1;
        }
        public TriggerInput(CoreBlock block, int count, BlockSize size)
        {
            Block = block;
            Count = count;
            Size = size;
            MatchID = -1;
        } 

        public TriggerInput(Coordinate coord, CoreBlock block, int count)
        {
            m_coord = new Coordinate(coord);
            Block = block;
            Count = count;
            MatchID = -1;
        }
        public TriggerInput(Coordinate coord, CoreBlock block, int count, BlockSize size)
        {
            m_coord = new Coordinate(coord);
            Block = block;
            Count = count;
            Size = size;
            MatchID = -1;
        }

        public TriggerInput()
        {
            MatchID = -1;
        }

        public TriggerInput(CoreBlock block, int count, int matchId)
        {
            Block = block;
            Count = count;
            MatchID = matchId;
        }

        public TriggerInput(Coordinate coord, CoreBlock block, int count, int matchId)
        {
            m_coord = new Coordinate(coord);
            Block = block;
            Count = count;
            MatchID = matchId;
        }

        public Coordinate Coord
        {
            get
            {
                // The block's own coordinate wins whenever Block is set, so the stored coordinate
                // and the setter only matter for inputs without a block.
                return (Block == null ? m_coord : Block.Coord);
            }
            set
            {
                m_coord = new Coordinate(value);
            }
        }
    }

    public class TriggerOutput
    {
        /// <summary>
        /// The lists start null; whoever fills the output must create them.
        /// </summary>
        public List<Coordinate> Coords;
        public List<CoreBlock> Blocks;
        public List<CorePanBlock> PanBlocks;
    }
}
