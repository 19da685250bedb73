/*
 * Flips rolling pan cells between two sides on a countdown. Each PanRollBlock pairs a pan block
 * with the block taken off it while the cell shows its Pan side. Init puts every cell on the Block
 * side and sets the countdown to m_roundCD. RoundEnd counts it down and restarts it after it
 * reaches 0, and CheckShouldPerformPanRoll reports true only while it is 0. RollToOtherSide flips
 * every listed cell at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class PanRollBlock
    {
        private CorePanBlock   m_panBlock;
        
        /// <summary>
        /// The block removed from the cell when it turned to the Pan side, put back on the next
        /// roll.
        /// </summary>
        private CoreBlock      m_block;
        
        private PanRollState   m_state;

        public PanRollBlock(CorePanBlock panBlock, CoreBlock block)
        {
            m_panBlock  = panBlock;
            m_block     = block;
            m_state     = PanRollState.Block;
        }

        public CorePanBlock PanBlock            { get { return m_panBlock; } }
        public CoreBlock Block                  { get { return m_block; } set { m_block = value; } }
        public PanRollState State               { get { return m_state; } set { m_state = value; } }
    }

    public class CorePanRollManager
    {
        /// <summary>
        /// Rounds between rolls. Example: after Init the countdown is 2; two RoundEnd calls bring
        /// it to 0, where a roll is due, and the next RoundEnd restarts it at 2, so a roll falls
        /// due every third round.
        /// </summary>
        private const int               m_roundCD = 2;

        private CoreBlockPan m_pan;
        
        private int m_currentCD;

        private List<PanRollBlock>     m_rollBlockList = new List<PanRollBlock>();

        public CorePanRollManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public int CurrentCD                            { get { return m_currentCD; } }
        public List<PanRollBlock> RollBlockList         { get { return m_rollBlockList; } }
        public int RoundCD                              { get { return m_roundCD; } }

        public void AddRollBlock(CorePanBlock panBlock)
        {
            // Pan blocks of other kinds are ignored.
            if (CoreDefine.IsPanRoll(panBlock.ID))
            {
                PanRollBlock rollBlock = new PanRollBlock(panBlock, null);
                m_rollBlockList.Add(rollBlock);
            }
        }

        public void Reset()
        {
            RollBlockList.Clear();
        }

        public void Init()
        {
            for (int i = 0; i < RollBlockList.Count; i++)
            {
                PanRollBlock bp = RollBlockList[i];
                bp.State = PanRollState.Block;
                bp.PanBlock.PanData.CanPlaceBlock = true;
            }

            m_currentCD = m_roundCD;
        }

        public void RollToOtherSide()
        {
            for (int i = 0; i < RollBlockList.Count; i++)
            {
                PanRollBlock bp = RollBlockList[i];
                Coordinate c    = bp.PanBlock.Coord;

                // Block Becomes Pan
                if (bp.State == PanRollState.Block)
                {
                    // The block is taken off and placement is turned off, so the cell stays empty
                    // while on the Pan side.
                    bp.State = PanRollState.Pan;
                    bp.PanBlock.PanData.CanPlaceBlock = false;
                    bp.Block = m_pan[c];
                    m_pan.PlaceBlock(null, c);
                }
                // Pan Becomes Block
                else
                {
                    bp.State = PanRollState.Block;
                    bp.PanBlock.PanData.CanPlaceBlock = true;
                    // Placement is turned back on before the stored block is put back.
                    m_pan.PlaceBlock(bp.Block, c);
                }
            }
        }

        public PanRollState GetPanRollState(Coordinate c)
        {
            // Coordinates not in the list report Block.
            PanRollState state = PanRollState.Block;
            for (int i = 0; i < RollBlockList.Count; i++ )
            {
                PanRollBlock bp = RollBlockList[i];
                Coordinate tc = bp.PanBlock.Coord;
                if ( tc == c)
                {
                    state =  bp.State;
                    break;
                }
            }
            return state;
        }

        public bool CheckPanRoll()
        {
            bool    isRolling    = false;

            // True whenever roll cells exist, regardless of the countdown.
            if (RollBlockList.Count > 0)
            {
                isRolling = true;
            }

            return isRolling;
        }

        public bool CheckShouldPerformPanRoll()
        {
            bool    isRolling    = false;

            if (RollBlockList.Count > 0 && m_currentCD == 0)
            {
                isRolling = true;
            }
            

            return isRolling;
        }

        public void RoundEnd()
        {
            if (m_currentCD == 0)
            {
                m_currentCD = m_roundCD;
            }
            else
            {
                m_currentCD--;
            }
        }

    }
}
