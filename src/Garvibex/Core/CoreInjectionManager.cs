/*
 * Keeps a spreading set of injection blocks: each block that can spread is a key in
 * m_injectOnePairs, and its value lists the blocks it has already converted. New injections either
 * become keys at once or wait in m_newBlocks until RoundEnd moves them in, so a block queued
 * mid-round does not spread before then. CheckInjection runs HandleCheck unless the eliminated
 * flag is set. HandleCheck lets one randomly chosen key convert nearby blocks, turns those blocks
 * into keys of their own, and records what changed in InjectedBlocks and ActiveMonsterBlocks.
 * Clear drops only those records, while Reset also forgets every key, every queued block and the
 * flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class CoreInjectionManager
    {
        private CoreBlockPan    m_pan;

        /// <summary>
        /// Key is an injection block that can spread, value is the blocks it converted; converted
        /// blocks are added as keys too, so the map grows with every successful spread.
        /// </summary>
        private Dictionary<CoreBlock, List<CoreBlock>>  m_injectOnePairs = new Dictionary<CoreBlock, List<CoreBlock>>();
        /// <summary>
        /// Set through IsInjectionEliminated; while true, CheckInjection spreads nothing and
        /// returns false. RoundEnd and Reset set it back to false.
        /// </summary>
        private bool                                    m_isInjectionEliminated;

        /// <summary>
        /// Blocks converted by HandleCheck, accumulating across calls until Clear or Reset.
        /// </summary>
        private List<CoreBlock> m_injectedBlocks = new List<CoreBlock>();
        /// <summary>
        /// The key whose spread produced the conversions; HandleCheck adds at most one per
        /// successful call.
        /// </summary>
        private List<CoreBlock> m_activeMonsterBlocks = new List<CoreBlock>();

        /// <summary>
        /// Injections added with shouldWait, held until RoundEnd passes them to
        /// TransferNewBlocksToInjectPairs.
        /// </summary>
        private List<CoreBlock> m_newBlocks = new List<CoreBlock>();

        public List<CoreBlock> InjectedBlocks       { get { return m_injectedBlocks; } }
        public List<CoreBlock> ActiveMonsterBlocks  { get { return m_activeMonsterBlocks; } }

        public bool IsInjectionEliminated
        {
            set { m_isInjectionEliminated = value; }
            get { return m_isInjectionEliminated; }
        }

        public Dictionary<CoreBlock, List<CoreBlock>> InjectOnePairs        { get { return m_injectOnePairs; } }

        public CoreInjectionManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void Reset()
        {
            m_injectOnePairs.Clear();
            m_injectedBlocks.Clear();
            m_newBlocks.Clear();
            m_activeMonsterBlocks.Clear();
            m_isInjectionEliminated = false;
        }

        public void Clear()
        {
            m_injectedBlocks.Clear();
            m_activeMonsterBlocks.Clear();
        }

        public void AddInjection(CoreBlock block, bool shouldWait)
        {
            // Any other block type is logged and ignored.
            if (! CoreDefine.IsInjection(block.ID))
            {
                Debug.LogError("AddInjection fail: the block is not injection");
                return;
            }

            if (shouldWait)
                AddToNewBlocks(block);
            else
                AddBlockToInjectPairs(block);
        }

        public void RemoveInjection(CoreBlock block)
        {
            if (! CoreDefine.IsInjection(block.ID))
            {
                Debug.LogError("RemoveInjection fail: the block is not injection");
                return;
            }

            // Both removals are tried because the block may still be queued or may already be a
            // key; each does nothing where the block is absent.
            RemoveFromNewBlocks(block);
            RemoveBlockFromInjectPairs(block);
        }


        private void AddBlockToInjectPairs(CoreBlock block)
        {
            // Dictionary.Add throws if the block is already a key, so adding the same injection
            // twice without removing it in between fails.
            m_injectOnePairs.Add(block, new List<CoreBlock>());
        }

        private void RemoveBlockFromInjectPairs(CoreBlock block)
        {
            // Taking the block out of every converted list stops later spreads from drawing it as
            // a source; the blocks it converted stay keys and keep spreading.
            foreach (KeyValuePair<CoreBlock, List<CoreBlock>> keyValue in m_injectOnePairs)
            {
                if (keyValue.Value.Contains(block))
                {
                    keyValue.Value.Remove(block);
                }
            }

            if (m_injectOnePairs.ContainsKey(block))
            {
                m_injectOnePairs.Remove(block);
            }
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

        private void TransferNewBlocksToInjectPairs()
        {
            // Each queued block becomes a key with an empty converted list, and then the queue is
            // emptied.
            for (int i = 0; i < m_newBlocks.Count; i++)
            {
                AddBlockToInjectPairs(m_newBlocks[i]);
            }

            m_newBlocks.Clear();
        }

        /// <summary>
        /// Returns true when one key converted at least one block. Keys are tried in random order
        /// and the outer loop stops at the first key that converts anything, so at most one key
        /// spreads per call; if none can, every key is tried and false is returned.
        /// </summary>
        private bool HandleCheck(Dictionary<CoreBlock, List<CoreBlock>> fatherChildrens)
        {
            bool    isInjectionExpand   = false;

            if (fatherChildrens.Count == 0)
                return isInjectionExpand;
            
            // A copy of the keys, so tried keys can be removed from this list while the map itself
            // gains new keys below.
            List<CoreBlock> fathers = new List<CoreBlock>(fatherChildrens.Keys);
            //find an injection block and its monster
            List<CoreBlock> toBeInjectedBlocks  = new List<CoreBlock>();
            List<CoreBlock> adjacentBlocks = new List<CoreBlock>();

            while(toBeInjectedBlocks.Count == 0)
            {
                int         randomIndex      = UnityEngine.Random.Range(0, fathers.Count);
                CoreBlock   injectBlock      = fathers[randomIndex];
                CoreTurnData turnData    = injectBlock.Data.TurnData;
                // Candidate sources are the blocks this key converted plus the key itself, so a
                // fresh injection with nothing converted still spreads from its own cell.
                List<CoreBlock> childrens  = new List<CoreBlock>(fatherChildrens[injectBlock]);

                childrens.Add(injectBlock);
                // TurnRangeArg1 caps how many blocks one spread converts; with a value of 0 this
                // loop never runs and the key converts nothing.
                while (toBeInjectedBlocks.Count < turnData.TurnRangeArg1)
                {
                    if (childrens.Count == 0)
                    {
                        break;
                    }

                    int         childrenRandomIndex     = UnityEngine.Random.Range(0, childrens.Count);
                    CoreBlock   father                  = childrens[childrenRandomIndex];

                    // A source that no longer stands at its own coordinate on the pan is dropped
                    // without being used.
                    if (father != m_pan[father.Coord])
                    {
                        childrens.RemoveAt(childrenRandomIndex);
                    }
                    else
                    {
                        // The pan's trigger function for TurnRange supplies the coordinates this
                        // source can reach.
                        TriggerDelegate    turnFunc   = m_pan.GetTriggerFunc(turnData.TurnRange);
                        TriggerInput        input   = new TriggerInput(father, (int)FindBlockMethods.Reserved);
                        List<Coordinate>        possIbleCoords   = turnFunc(input);

                        while(toBeInjectedBlocks.Count < turnData.TurnRangeArg1)
                        {
                            if (possIbleCoords.Count == 0)
                            {
                                break;
                            }

                            // Coordinates are drawn at random, and each is removed afterwards
                            // whether or not it was taken, so the loop always ends.
                            int         findCoordIndex  = UnityEngine.Random.Range(0, possIbleCoords.Count);
                            Coordinate   coordToChange   = possIbleCoords[findCoordIndex];
                            CoreBlock    blockToChange   = m_pan[coordToChange];

                            // Empty cells, blocks under a buff effect and blocks already picked in
                            // this pass are skipped, and only the listed block kinds can be
                            // converted.
                            if (blockToChange != null && !blockToChange.IsBuffEffected && !toBeInjectedBlocks.Contains(blockToChange))
                            {
                                if (CoreDefine.IsNormal(blockToChange.ID) || CoreDefine.IsSkillAndNotFive(blockToChange.ID) || CoreDefine.IsGift(blockToChange.ID) ||
                                    CoreDefine.IsBomb(blockToChange.ID) || CoreDefine.IsCrystal(blockToChange.ID) || CoreDefine.IsPillBlock(blockToChange.ID))
                                {
                                    toBeInjectedBlocks.Add(blockToChange);

                                    // Only injectBlock is ever added, and only once, so this list
                                    // records which key did the spreading.
                                    if (! adjacentBlocks.Contains(injectBlock))
                                    {
                                        adjacentBlocks.Add(injectBlock);
                                    }
                                }
                            }

                            possIbleCoords.RemoveAt(findCoordIndex);
                        }

                        childrens.RemoveAt(childrenRandomIndex);
                    }
                }

                // Example: with TurnRangeArg1 of 2 and a key holding one converted block A, the
                // sources are A and the key; if the first source drawn reaches two convertible
                // blocks, both are taken, the key's list gains them, and each becomes a new key.
                if (toBeInjectedBlocks.Count != 0)
                {
                    isInjectionExpand = true;

                    m_injectOnePairs[injectBlock].AddRange(toBeInjectedBlocks);

                    for (int i = 0; i < toBeInjectedBlocks.Count; i++)
                    {
                        CoreBlock    blockToChange   = toBeInjectedBlocks[i];

                        // Crystals and pills are taken out of their managers before conversion, so
                        // those managers stop tracking a block that changes type.
                        if (CoreDefine.IsCrystal(blockToChange.ID))
                        {
                            m_pan.CrystalManager.RemoveCrystal(blockToChange);
                        }
                        else if (CoreDefine.IsPillBlock(blockToChange.ID))
                        {
                            m_pan.PillManager.RemovePill(blockToChange);
                        }

                        // The block changes to TurnType with TurnBuff and is then added as a key,
                        // so it can spread in later checks.
                        blockToChange.ChangeToType(turnData.TurnType, turnData.TurnBuff);

                        m_injectOnePairs.Add(blockToChange, new List<CoreBlock>());
                    }

                    m_injectedBlocks.AddRange(toBeInjectedBlocks);
                    m_activeMonsterBlocks.AddRange(adjacentBlocks);
                }

                // A key that converted nothing is not drawn again in this call.
                fathers.RemoveAt(randomIndex);

                if (fathers.Count == 0)
                {
                    break;
                }
            }
                
            return isInjectionExpand;
        }

        public bool CheckInjection()
        {
            bool isInjectionExpand = false;
            if (! m_isInjectionEliminated)
            {
                isInjectionExpand = HandleCheck(m_injectOnePairs);
            }

            return isInjectionExpand;
        }

        public void RoundEnd()
        {
            // Clearing the flag and releasing queued injections here makes both take effect from
            // the next check.
            m_isInjectionEliminated = false;
            TransferNewBlocksToInjectPairs();
        }

    }
}
