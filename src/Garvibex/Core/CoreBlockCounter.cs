/*
 * Tallies destroyed pieces under a normalized key for a CoreBlockPan. The two AddBlock overloads
 * map a block, buff, jam or special ID to the key it is counted under. They honor each template's
 * CanCollect flag and the pan's shield manager, and add or subtract one per call. MergeCounter
 * folds another counter into this one, feeding Counter and MatchableCount only for keys no shield
 * blocks, while TotalCounter receives every key.
 */
using PelviRio;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class CoreBlockCounter
    {
        public CoreBlockCounter(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        /// <summary>
        /// Counts matchable pieces seen by AddBlock and merged by MergeCounter; Clear does not
        /// reset it.
        /// </summary>
        private int m_matchableCount = 0;
        public int MatchableCount
        {
            get
            {
                return m_matchableCount;
            }
        }

        /// <summary>
        /// Running count per key. Values go negative when isNegative calls outnumber positive ones.
        /// </summary>
        Dictionary<int, int> m_counter = new Dictionary<int, int>();
        public Dictionary<int, int> Counter
        {
            get
            {
                return m_counter;
            }
            set
            {
                m_counter = value;
            }
        }

        /// <summary>
        /// Only MergeCounter adds to this, and it includes keys that the shield manager blocks.
        /// </summary>
        Dictionary<int, int> m_totalCounter = new Dictionary<int,int>();
        public Dictionary<int, int> TotalCounter
        {
            get
            {
                return m_totalCounter;
            }
        }

        private CoreBlockPan m_pan;
        public void AddBlock(ICollectable block, bool isDestroy, bool isNegative = false)
        {
            bool canCollect = true;
            // Nothing is counted unless the call is for a destroyed piece and the piece is not
            // null.
            if (isDestroy && block != null)
            {
                int tempID = block.ID;
                // A block ID that the shield reports as blocked skips this branch and falls
                // through to the buff, jam and special checks. The casts below assume that any
                // collectable with a block ID is a CoreBlock, and that a blank block is a
                // CoreBlankBlock.
                if (CoreDefine.IsBlock(tempID) && !m_pan.ShieldManager.IsBlockedByShield(tempID))
                {
                    var data = (block as CoreBlock).Data;
                    canCollect = data.CanCollect;
                    if (canCollect)
                    {
                        // Normalizes the key. Skill IDs other than five-match map to their normal
                        // type, and cookies map to one fixed key. Matchable blocks map to the
                        // block type of their match type and also bump MatchableCount, and blank
                        // blocks map to their big block's ID.
                        if (CoreDefine.IsSkillAndNotFive(tempID))
                        {
                            tempID = (int)(CoreDefine.SkillToNormal(tempID));
                        }
                        else if (CoreDefine.IsCookie(tempID))
                        {
                            tempID = 140057;
                        }
                        else if (CoreDefine.IsMatchable(tempID))
                        {
                            MatchType mType = data.MatchData.MatchType;
                            tempID = CoreDefine.MatchTypeToBlockType(mType);

                            m_matchableCount++;
                        }
                        else if (CoreDefine.IsBlankBlock(tempID))
                        {
                            tempID = (block as CoreBlankBlock).BigBlock.ID;
                        }
                    }
                }
                else if (CoreDefine.IsBuff(tempID))
                {
                    var data = BlockBuffDataManager.Instance.GetData(tempID);
                    canCollect = data.CanCollect;
                    if (canCollect && tempID == 700001)
                    {
                        tempID = 140054;
                    }
                }
                else if (CoreDefine.IsJam(tempID))
                {
                    tempID = 160003;
                }
                else if (CoreDefine.IsSpecial(tempID))
                {
                    tempID = 200000;
                }

                // A missing key starts at 0 before the step, so a first negative call leaves it at
                // -1.
                if (canCollect)
                {
                    if (!m_counter.ContainsKey(tempID))
                    {
                        m_counter.Add(tempID, 0);
                    }
                    if (isNegative)
                    {
                        m_counter[tempID] --;
                    }
                    else
                    {
                        m_counter[tempID] ++;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same mapping to a raw ID, looking up templates instead of reading a live
        /// block. It returns early when the template cannot be collected and has no blank-block
        /// case.
        /// </summary>
        public void AddBlock(int id, bool isDestroy, bool isNegative = false)
        {
            if (isDestroy)
            {
                if (CoreDefine.IsBlock(id) && !m_pan.ShieldManager.IsBlockedByShield(id))
                {
                    BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
                    var canCollect = data.CanCollect;
                    if (canCollect)
                    {
                        if (CoreDefine.IsSkillAndNotFive(id))
                        {
                            id = (int)(CoreDefine.SkillToNormal(id));
                        }
                        else if (CoreDefine.IsCookie(id))
                        {
                            id = 140057;
                        }
                        else if (CoreDefine.IsMatchable(id))
                        {
                            MatchType mType = BlockInstanceDataManager.Instance.GetData(id).MatchData.MatchType;
                            id = CoreDefine.MatchTypeToBlockType(mType);
                            m_matchableCount++;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else if (CoreDefine.IsBuff(id))
                {
                    var data = BlockBuffDataManager.Instance.GetData(id);
                    var canCollect = data.CanCollect;
                    if (canCollect)
                    {
                        if (id == 700001)
                        {
                            id = 140054;
                        }
                    }
                    else
                    {
                        return;   
                    }
                }
                else if (CoreDefine.IsJam(id))
                {
                    id = 160003;
                }
                else if (CoreDefine.IsSpecial(id))
                {
                    id = 200000;
                }

                if (!m_counter.ContainsKey(id))
                {
                    m_counter.Add(id, 0);
                }
                if (isNegative)
                {
                    m_counter[id] --;
                }
                else
                {
                    m_counter[id] ++;
                }
            }
        }

        public void MergeCounter(CoreBlockCounter counter)
        {
            foreach (var data in counter.Counter)
            {
                // Shield-blocked keys are kept out of Counter and MatchableCount but still reach
                // TotalCounter below. A matchable key adds its merged value whole, so a value of 4
                // raises MatchableCount by 4.
                if (!m_pan.ShieldManager.IsBlockedByShield(data.Key))
                {
                    if (m_counter.ContainsKey(data.Key))
                    {
                        m_counter[data.Key] += data.Value;
                    }
                    else
                    {
                        m_counter.Add(data.Key, data.Value);
                    }
                    if (CoreDefine.IsMatchable(data.Key))
                    {
                        m_matchableCount += data.Value;
                    }
                }
 
                if (m_totalCounter.ContainsKey(data.Key))
                {
                    m_totalCounter[data.Key] += data.Value;
                }
                else
                {
                    m_totalCounter.Add(data.Key, data.Value);
                }
            }
        }

        public void Clear()
        {
            m_counter.Clear();
            m_totalCounter.Clear();
        }
    }
}
