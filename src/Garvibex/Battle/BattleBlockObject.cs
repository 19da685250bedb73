/*
 * Represents a breakable battle block that is cleared by collecting set amounts of given types.
 * Its limits are copied from the object data, so each block instance counts its own progress.
 * Build locates the attack anchor and the BattleBlockManager that displays the targets. Useage
 * adds collected amounts and destroys the block once every limit is complete.
 */
using System.Collections.Generic;
using Garvibex.Core;
using PelviRio;
using UnityEngine;

namespace Garvibex.Battle
{
    public class BattleBlockObject : BattleSpeObject
    {
        private Transform m_AtkPos;
        private BattleBlockManager m_Manager;
        /// <summary>
        /// One counter per BlockLimit entry in the data, kept in the same order so that index i
        /// matches m_Manager.m_TargetSprite[i].
        /// </summary>
        private List<BlockLimitData> m_Limit = new List<BlockLimitData>();
        public BattleBlockObject(BattleSpeObjectData data)
        {
            m_Data = data;
            for(int i = 0; i < data.BlockLimit.Count; i++)
            {
                // Builds new BlockLimitData objects, so collecting on this block does not change
                // the shared data's counts.
                m_Limit.Add(new BlockLimitData(data.BlockLimit[i].Type, data.BlockLimit[i].Count));
            }
        }

        public Transform AtkPos
        {
            get
            {
                return m_AtkPos;
            }
        }

        public override GameObject Build(Transform buildPos)
        {
            GameObject obj = base.Build(buildPos);
            if (obj != null)
            {
                GameObject atkPos = GameUtility.FindAllChildByName(obj, "AtkPos");
                if (atkPos != null) m_AtkPos = atkPos.transform;
                BattleBlockManager manager = obj.GetComponent<BattleBlockManager>();
                if(manager != null)
                {
                    m_Manager = manager;
                    // Shows the starting targets as soon as the model exists; Useage refreshes the
                    // display again after each collection.
                    m_Manager.RefreshTarget(m_Limit);
                }
            }
            return obj;
        }

        public override void UseageInLogic()
        {
            for (int i = 0; i < m_Limit.Count; i++)
            {
                // Ticks a limit once per logic step if it still has a positive count or is
                // unlimited.
                if (m_Limit[i].Count > 0||m_Limit[i].IsUnlimited)
                {
                    m_Limit[i].Collect();
                }
            }
        }

        /// <summary>
        /// Adds count to every incomplete limit of the given type. It returns true and destroys the
        /// block when all limits are complete after that step.
        /// </summary>
        public bool Useage(CollectType type, int count)
        {
            bool complete = false;
            for (int i = 0; i < m_Limit.Count; i++)
            {
                if (m_Limit[i].Type == type && !m_Limit[i].LimitComplete())
                {
                    m_Limit[i].Collect(count);
                    // Without a manager the counts still change; only the display is skipped.
                    if (m_Manager != null)
                    {
                        m_Manager.RefreshTarget(m_Limit);
                    }
                }
            }
            // Runs even when no limit matched the type. A block with an empty limit list counts as
            // complete and is destroyed on its first Useage.
            if (CheckLimit())
            {
                Destroy();
                complete = true;
            }
            return complete;
        }

        /// <summary>
        /// True only if no limit reports incomplete; an empty list gives true.
        /// </summary>
        private bool CheckLimit()
        {
            bool complete = true;
            for (int i = 0; i < m_Limit.Count; i++)
            {
                if (!m_Limit[i].LimitComplete())
                {
                    complete = false;
                }
            }
            return complete;
        }

        /// <summary>
        /// Returns the target sprite of the last incomplete limit whose type has the same integer
        /// value as the BlockType, or null if there is none.
        /// </summary>
        public Transform GetLimitSprit(BlockType type)
        {
            Transform trans = null;
            for(int i = 0;i < m_Limit.Count;i++)
            {
                if((int)m_Limit[i].Type == (int)type && !m_Limit[i].LimitComplete())
                {
                    trans = m_Manager.m_TargetSprite[i].transform;
                }
            }
            return trans;
        }
    }
}
