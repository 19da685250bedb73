/*
 * Gathers what one elimination step resolved: the trigger type and block, the match method, any
 * generated block, the blocks eligible for five-match handling and the cleared cells. Cleared
 * cells go into an owned EliminatedTargets, whose block counter is exposed as Counter. Normal
 * cells arrive through AddNormalInfos, and trigger chains arrive through AddTriggerInfos or
 * AddEliTargetTriggerInfos. The unit's own NormalPairs and TriggerPairs lists are separate from
 * those inside EliTarget and fill only through AddNormalPair and AddTriggerPair.
 * GetTriggerBlockCoord searches TriggerPairs alone.
 */
using System;
using System.Collections.Generic;

namespace Garvibex.Core
{
    //每步处理数据
    public class CoreEliminateUnit
    {
        private EliminatedTargets m_eliminatedTargets;
        private SwitchType m_switchType;
        private CoreBlock m_generateBlock;

        private MatchMethod m_matchMethod;   
        private TriggerType m_triggerType;

        private BlockProperType m_triggerProperType;
        private CoreBlock[] m_triggerBlock = new CoreBlock[2];

        /// <summary>
        /// Holds either the block itself or a CoreBlockBuff standing in for it, hence the
        /// ICollectable element type.
        /// </summary>
        private List<ICollectable> m_fiveMatchableCoords = new List<ICollectable>();

        private List<Coordinate> m_normalPairs = new List<Coordinate>();
        private List<TriggerExplodePair> m_triggerPairs = new List<TriggerExplodePair>();

        public CoreEliminateUnit(TriggerType triggerType, BlockProperType triggerProperType, CoreBlockPan pan)
        {
            m_matchMethod = MatchMethod.MatchNone;
            m_triggerType = triggerType;
            m_triggerProperType = triggerProperType;
            m_switchType = this.SwitchType;
            m_eliminatedTargets = new EliminatedTargets(pan);

        }


        public List<Coordinate> NormalPairs
        {
            get { return m_normalPairs; }
        }

        public List<TriggerExplodePair> TriggerPairs
        {
            get { return m_triggerPairs; }
        }

        public EliminatedTargets EliTarget
        {
            get { return m_eliminatedTargets; }
        }

        public CoreBlockCounter Counter
        {
            get { return m_eliminatedTargets.Counter; }
        }

        public MatchMethod Method
        {
            get { return m_matchMethod; }
            set { m_matchMethod = value; }
        }

        public CoreBlock[] TriggerBlock
        {
            get { return m_triggerBlock; }
            set { m_triggerBlock = value; }
        }

        public CoreBlock GeneratedBlock
        {
            get { return m_generateBlock; }
            set { m_generateBlock = value; }
        }
        public TriggerType TriggerType
        {
            get { return m_triggerType; }
        }

        public BlockProperType TriggerProperType
        {
            get { return m_triggerProperType; }
        }

        public SwitchType SwitchType
        {
            get { return m_switchType; }
            set { m_switchType = value; }
        }

        public List<ICollectable> FiveMatchableBlocks
        {
            get { return m_fiveMatchableCoords; }
        }



        public void AddTriggerPair(TriggerExplodePair pair)
        {
            m_triggerPairs.Add(pair);
        }

        public void AddNormalPair(Coordinate coord)
        {
            m_normalPairs.Add(coord);
        }

        public void AddNormalInfos(List<EliminatedCoordInfo> infos)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                m_eliminatedTargets.AddNormalInfo(infos[i]);
            }
        }

        /// <summary>
        /// Builds one TriggerExplodePair for the whole chain. Each key's coordinate list leaves out
        /// the key's own cell, yet every info, the key's own cell included, is counted and stored.
        /// For example, a key at (3,4) with infos at (3,4), (3,5) and (3,6) lists (3,5) and (3,6)
        /// and adds three infos. A coordinate that appears under two keys makes the
        /// EliminatedInfos.Add inside EliminatedTargets throw.
        /// </summary>
        public void AddTriggerInfos(List<TriggerInfo> parents, Dictionary<TriggerInfo, List<EliminatedCoordInfo>> triggerPair)
        {
            //计算
            Dictionary<TriggerInfo, List<Coordinate>> tmp = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<EliminatedCoordInfo> infos = new List<EliminatedCoordInfo>();

            foreach (var item in triggerPair)
            {
                TriggerInfo keyInfo = item.Key;
                tmp.Add(keyInfo, new List<Coordinate>());
                for (int i = 0; i < item.Value.Count; i++)
                {
                    EliminatedCoordInfo info = item.Value[i];
                    infos.Add(info);
                    if (info.Coord != keyInfo.Coord)
                    {
                        tmp[item.Key].Add(info.Coord);
                    }
                }
            }

            TriggerExplodePair pair = new TriggerExplodePair(tmp, parents);
            m_eliminatedTargets.AddTriggerInfo(pair, infos, false);
        }

        /// <summary>
        /// Grows an existing pair. AddLink appends all target coordinates under key, including the
        /// key's own cell, and passing true stops the pair from being appended again.
        /// </summary>
        public void AddEliTargetTriggerInfos(TriggerExplodePair pairInEliTarget, TriggerInfo key, List<EliminatedCoordInfo> targetsInfos)
        {
            pairInEliTarget.AddLink(key, targetsInfos);
            m_eliminatedTargets.AddTriggerInfo(pairInEliTarget, targetsInfos, true);
        }

        /// <summary>
        /// Blocks with MatchType.None are skipped. A block under a buff effect is replaced by a new
        /// CoreBlockBuff built from its buff id and coordinate.
        /// </summary>
        public void AddFiveMatchedBlocks(CoreBlock block)
        {
            if (block.MatchType == MatchType.None)
            {
                return;
            }
            //当前块是否被承载,如果是抓取buff Block单独处理
            if (block.IsBuffEffected == false)
            {

                m_fiveMatchableCoords.Add(block);
            }
            else
            {
                //由buff block 处理
                CoreBlockBuff blockBuff = new CoreBlockBuff(block.BuffData.Id, block.Coord);
                m_fiveMatchableCoords.Add(blockBuff);

            }

        }

        /// <summary>
        /// Scans the pairs in insertion order and, inside each pair, its dictionary. Returns the
        /// first trigger key whose own coordinate equals coord or whose list contains it, or null
        /// if none does. The inner break alone would not stop the outer loop, hence the second
        /// check.
        /// </summary>
        public TriggerInfo GetTriggerBlockCoord(Coordinate coord)
        {
            TriggerInfo info = null;
            for (int i = 0; i < m_triggerPairs.Count; i++)
            {
                var pair = m_triggerPairs[i];
                foreach (var p in pair.Pair)
                {
                    if (p.Key.Coord == coord || p.Value.Contains(coord))
                    {
                        info = p.Key;
                        break;
                    }
                }
                if (info != null)
                {
                    break;
                }
            }

            return info;
        }

        public bool IsUseFan()
        {
            // The && short-circuits, so m_triggerBlock[0] is read only for a Proper trigger of
            // type Fan, and it must then be non-null. The result is true only when that block is
            // not a skill.
            return m_triggerType == TriggerType.Proper
                && m_triggerProperType == BlockProperType.Fan
                && (CoreDefine.IsSkill(m_triggerBlock[0].ID) == false);
        }
    }
}
