/*
 * Drives moles on the board, the auto-recovery of hurt blocks, and the spawning of new moles.
 * Moles added with shouldWait wait in m_newBlocks until RoundEnd moves them into the auto-move
 * list; others join it at once. Each phase is a Check/Perform pair: CheckAutoMove,
 * CheckAutoRecover and CheckMoleAppear report whether there is work, and the matching Perform
 * methods do it, filling MovedBlocks, MovedFromBlocks, AutoRecoverBlocks and AppearBlocks. A mole
 * that swaps with a collect block keeps that block's ID in MoleCollectDic, and the ID goes back to
 * the spawner when the mole is removed. Clear empties the per-round result lists; Reset also drops
 * moles, queued moles and kept IDs.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.Core
{
    public class CoreMoleManager
    {
        private CoreBlockPan   m_pan;

        /// <summary>
        /// Moles that PerformAutoMove tries to move.
        /// </summary>
        private List<CoreBlock>     m_autoMoveBlocks = new List<CoreBlock>();
        /// <summary>
        /// Hurt blocks whose recover countdown reached 0, filled by CheckAutoRecover.
        /// </summary>
        private List<CoreBlock>     m_autoRecoverBlocks = new List<CoreBlock>();

        /// <summary>
        /// Moles that swapped this round; together with m_movedFromBlocks it stops a block that
        /// already swapped from being picked as a target again.
        /// </summary>
        private List<CoreBlock>     m_movedBlocks = new List<CoreBlock>();
        /// <summary>
        /// The blocks the moles swapped with this round.
        /// </summary>
        private List<CoreBlock>     m_movedFromBlocks = new List<CoreBlock>();

        /// <summary>
        /// Maps a mole to the ID of the collect block it took; a mole that already has an entry is
        /// not allowed to take a second collect block.
        /// </summary>
        private Dictionary<CoreBlock, int>    m_moleCollectDic = new Dictionary<CoreBlock, int>();

        private List<CoreBlock>     m_appearBlocks = new List<CoreBlock>();

        /// <summary>
        /// Moles waiting for RoundEnd before they start moving.
        /// </summary>
        private List<CoreBlock>     m_newBlocks = new List<CoreBlock>();

        public List<CoreBlock>     AutoMoveBlocks          { get { return m_autoMoveBlocks; } }
        public List<CoreBlock>     AutoRecoverBlocks       { get { return m_autoRecoverBlocks; } }
        public List<CoreBlock>     MovedBlocks             { get { return m_movedBlocks; } }
        public List<CoreBlock>     MovedFromBlocks         { get { return m_movedFromBlocks; } }
        public Dictionary<CoreBlock, int>  MoleCollectDic  { get { return m_moleCollectDic; } }
        public List<CoreBlock>    AppearBlocks            { get { return m_appearBlocks; } }

        public CoreMoleManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void AddMole(CoreBlock block, bool shouldWait)
        {
            if (shouldWait)
                AddToNewBlocks(block);
            else
                AddMoleToAutoMoveBlocks(block);
        }

        public void RemoveMole(CoreBlock block)
        {
            // A kept collect ID is handed back to the spawner when its mole is removed.
            if (m_moleCollectDic.ContainsKey(block))
            {
                m_pan.Spawner.AddCollectBlock(m_moleCollectDic[block]);
            }

            RemoveFromNewBlocks(block);
            RemoveMoleFromAutoMoveBlocks(block);

            if (m_autoRecoverBlocks.Contains(block))
                m_autoRecoverBlocks.Remove(block);
        }

        public void Reset()
        {
            Clear();
            m_autoMoveBlocks.Clear();
            m_newBlocks.Clear();
            m_moleCollectDic.Clear();
        }

        public void Clear()
        {
            m_movedBlocks.Clear();
            m_movedFromBlocks.Clear();
            m_autoRecoverBlocks.Clear();
            m_appearBlocks.Clear();
        }

        private void AddMoleToAutoMoveBlocks(CoreBlock block)
        {
            m_autoMoveBlocks.Add(block);
        }

        private void RemoveMoleFromAutoMoveBlocks(CoreBlock block)
        {
            m_autoMoveBlocks.Remove(block);
        }

        private void AddToNewBlocks(CoreBlock block)
        {
            m_newBlocks.Add(block);
        }

        private void RemoveFromNewBlocks(CoreBlock block)
        {
            if (m_newBlocks.Count > 0)
            {
                m_newBlocks.Remove(block);
            }
        }

        private void TransferNewBlocksToAutoMoveBlocks()
        {
            for (int i = 0; i < m_newBlocks.Count; i++)
            {
                AddMoleToAutoMoveBlocks(m_newBlocks[i]);
            }

            m_newBlocks.Clear();
        }

        public bool CheckAutoRecover()
        {
            bool  isToBeRecovered = false;

            // Scans every valid coordinate, not only moles: any hurt block with AutoRecover takes
            // part.
            for (int i = 0; i < m_pan.ValidCoords.Count; i++)
            {
                CoreBlock   block = m_pan[m_pan.ValidCoords[i]];

                if (block != null && block.IsHurt)
                {
                    CoreEliminateData data = block.Data.EliminateData;
                    if (data.AutoRecover)
                    {
                        // The countdown lives in the block's own data and drops by one on each
                        // call, so this check has side effects; with RecoverCD 2 the block is
                        // queued on the third call.
                        if (data.RecoverCD == 0)
                        {
                            isToBeRecovered = true;
                            m_autoRecoverBlocks.Add(block);
                        }
                        else
                        {
                            data.RecoverCD--;
                        }
                    }
                }
            }

            return isToBeRecovered;
        }

        public void PerformAutoRecover()
        {
            // The conditions are checked again before Recover, so a queued block that is no longer
            // hurt is skipped. The list is not emptied here; Clear does that.
            for (int i = m_autoRecoverBlocks.Count - 1; i >= 0; i--)
            {
                CoreBlock   block = m_autoRecoverBlocks[i];

                if (block != null && block.IsHurt)
                {
                    CoreEliminateData data = block.Data.EliminateData;
                    if (data.AutoRecover && data.RecoverCD == 0)
                    {
                        block.Recover();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one eligible mole has any coordinate to move to; it does not
        /// check whether PerformAutoMove will accept a target there.
        /// </summary>
        public bool CheckAutoMove()
        {
            bool  located   = false;

            for (int i = 0; i < m_autoMoveBlocks.Count; i++)
            {
                CoreBlock   block = m_autoMoveBlocks[i];
                CoreAutoMoveData data = block.Data.AutoMoveData;

                // Awlays moles always move; NotHurt moles move only while they are not hurt.
                if (data.MoveType == AutoMoveType.Awlays || (data.MoveType == AutoMoveType.NotHurt && ! block.IsHurt))
                {
                    List<Coordinate>    coordList = m_pan.AutoMoveManager.GetAutomoveCoords(block.Coord, data.MovePat);
                    if (coordList.Count == 0)
                    {
                        Debug.Log("Block the mole ! Got Catcha");
                    }
                    else
                    {
                        located = true;
                        break;
                    }
                }
            }

            return located;
        }

        public void PerformAutoMove()
        {
            for (int i = 0; i < m_autoMoveBlocks.Count; i++)
            {
                CoreBlock   block = m_autoMoveBlocks[i];
                CoreAutoMoveData data = block.Data.AutoMoveData;

                if (data.MoveType == AutoMoveType.Awlays || (data.MoveType == AutoMoveType.NotHurt && ! block.IsHurt))
                {
                    List<Coordinate>    coordList = m_pan.AutoMoveManager.GetAutomoveCoords(block.Coord, data.MovePat);
                    if (coordList.Count == 0)
                    {
                        Debug.Log("Block the mole ! Got Catcha");
                    }
                    else
                    {
                        CoreBlock   blockToMove = null;

                        // Target coordinates are drawn at random and removed after each draw, so
                        // the loop ends once the list runs out.
                        while (blockToMove == null && coordList.Count > 0)
                        {
                            int         randomIndex     = UnityEngine.Random.Range(0, coordList.Count);
                            Coordinate  randomCoord     = coordList[randomIndex];
                            blockToMove = m_pan[randomCoord];

                            // A mole that already holds a collect block may not take another, and
                            // no block may be swapped twice in one round.
                            if (m_moleCollectDic.ContainsKey(block) && CoreDefine.IsCollectBlock(blockToMove.Data.Id))
                            {
                                blockToMove = null;
                            }
                            else if (m_movedBlocks.Contains(blockToMove) || m_movedFromBlocks.Contains(blockToMove))
                            {
                                blockToMove = null;
                            }

                            coordList.Remove(randomCoord);
                        }

                        if (blockToMove == null)
                        {
                            Debug.Log("Block the mole ! Got Catcha");
                        }
                        else
                        {
                            // The first collect block a mole meets is recorded and removed from
                            // the spawner before the swap.
                            if (! m_moleCollectDic.ContainsKey(block) && CoreDefine.IsCollectBlock(blockToMove.ID))
                            {
                                m_moleCollectDic.Add(block, blockToMove.ID);
                                m_pan.Spawner.RemoveCollectBlock(blockToMove);
                            }

                            // After the swap, the displaced block is passed to the pan as a match
                            // unit triggered by AutoMove.
                            m_pan.SwitchTwoBlock(block, blockToMove);

                            CoreMatchListUnit unit = new CoreMatchListUnit(blockToMove, TriggerType.AutoMove);
                            m_pan.AddMatchedUnit(unit);

                            // Both sides are recorded, so later moles in this loop skip them as
                            // targets.
                            m_movedBlocks.Add(block);
                            m_movedFromBlocks.Add(blockToMove);
                        }
                    }
                }
            }
        }

        public bool CheckMoleAppear()
        {
            bool  isAppear   = false;

            // A level maximum of 0 or less turns mole spawning off.
            int maxMoleCount    = PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.MaxMoleCount;
            if (maxMoleCount > 0)
            {
                int moleCount       = m_pan.GetParticularBlockCount(CoreDefine.IsMole);
                List<Coordinate> areaCoords = m_pan.GetAllNormalBlockCoords();
                
                // Spawning needs room under the maximum and at least one normal block to replace.
                isAppear = (moleCount < maxMoleCount && areaCoords.Count > 0);
            }

            return isAppear;
        }

        public void PerformMoleAppear()
        {
            // Call only after CheckMoleAppear returned true; with no normal blocks the list is
            // empty and indexing it fails.
            List<Coordinate>    areaCoords  = m_pan.GetAllNormalBlockCoords();
            int                 index       = UnityEngine.Random.Range(0, areaCoords.Count);
            Coordinate          areaCoord   = areaCoords[index];
            CoreBlock           block       = m_pan[areaCoord];
            BlockInstanceData        data        = new BlockInstanceData();

            // The mole's data is copied from a fixed instance-data entry into a new
            // BlockInstanceData before the block changes type.
            data.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(140064));
            m_pan.BlockChangeToType(block, data, BlockGenerateFromType.Spawn);

            m_appearBlocks.Add(block);

        }

        public void RoundEnd()
        {
            // Moles added with shouldWait start moving only after this call.
            TransferNewBlocksToAutoMoveBlocks();
        }
    }
}
