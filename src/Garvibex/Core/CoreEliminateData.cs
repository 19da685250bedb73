/*
 * Holds the records for one elimination step: which coordinates are cleared, which blocks sit at
 * each of them, and how trigger cells link to the cells they clear. EliminatedCoordInfo wraps one
 * cleared coordinate with its BlockStatePair list and the TriggerInfo behind it. EliminatedTargets
 * collects these infos and feeds every element into a CoreBlockCounter as it arrives. It keeps
 * normal coordinates apart from TriggerExplodePair groups, and each group maps a trigger to the
 * coordinates it reaches and can grow later through AddLink.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
     /// <summary>
     /// There is no Equals or GetHashCode override, so when used as a dictionary key two instances
     /// with the same coordinate are still separate keys.
     /// </summary>
     public class TriggerInfo
    {
        public TriggerInfo(Coordinate coord, FindBlockMethods method, MatchType match = MatchType.None)
        {
            Coord = coord;
            Method = method;
            Match = match;
        }

        public Coordinate Coord;
        public FindBlockMethods Method;
        public MatchType Match;
    }

    //Pair Per Coord
    public class TriggerExplodePair
    {
        /// <summary>
        /// Maps each trigger to the coordinates it clears. The constructor swaps in the caller's
        /// dictionary and list, so the pair shares them rather than copying them.
        /// </summary>
        private Dictionary<TriggerInfo, List<Coordinate>> m_pair = new Dictionary<TriggerInfo, List<Coordinate>>();
        private List<TriggerInfo> m_parents = new List<TriggerInfo>();

        public TriggerExplodePair(Dictionary<TriggerInfo, List<Coordinate>> pair, List<TriggerInfo> parent)
        {
            m_pair = pair;
            m_parents = parent;
        }

        public Dictionary<TriggerInfo, List<Coordinate>> Pair
        {
            get { return m_pair; }
        }

        public List<TriggerInfo> Parents
        {
            get { return m_parents; }
        }

        /// <summary>
        /// Reduces the infos to their coordinates and appends them under key, creating the list on
        /// first use. Unlike CoreEliminateUnit.AddTriggerInfos, it keeps a coordinate equal to
        /// key.Coord.
        /// </summary>
        public void AddLink(TriggerInfo key, List<EliminatedCoordInfo> values)
        {
            List<Coordinate> tmp = new List<Coordinate>();
            for (int i = 0; i < values.Count; i++)
            {
                tmp.Add(values[i].Coord);
            }
            if (m_pair.ContainsKey(key))
            {
                m_pair[key].AddRange(tmp);
            }
            else
            {
                m_pair.Add(key, tmp);
            }
        }
    }
    //每步要消除的信息
    public class EliminatedTargets
    {
        public List<CoreBlock> GenerateBlocks = new List<CoreBlock>();
        public Dictionary<Coordinate, EliminatedCoordInfo> EliminatedInfos = new Dictionary<Coordinate, EliminatedCoordInfo>();

        public List<Coordinate> NormalPairs = new List<Coordinate>();
        public List<TriggerExplodePair> TriggerExpPairs = new List<TriggerExplodePair>();

        public SwitchType m_switchType;

        //统计
        private CoreBlockCounter m_counter;

        public CoreBlockCounter Counter
        {
            get { return m_counter; }
        }

        public EliminatedTargets(CoreBlockPan pan)
        {
            m_counter = new CoreBlockCounter(pan);
        }

        /// <summary>
        /// Counts each element before storing the info. Dictionary.Add throws for a coordinate
        /// already present, so each coordinate can be stored once per instance.
        /// </summary>
        public void AddInfo(EliminatedCoordInfo info)
        {
            for (int i = 0; i < info.EliminatedElements.Count; i++)
            {
                BlockStatePair pair = info.EliminatedElements[i];
                m_counter.AddBlock(pair.Block, pair.IsDestroy, false);
            }

            EliminatedInfos.Add(info.Coord, info);
        }

        /// <summary>
        /// With addDirectly true, only the infos are added and the pair is not appended, which lets
        /// CoreEliminateUnit.AddEliTargetTriggerInfos extend a pair without listing it twice.
        /// </summary>
        public void AddTriggerInfo(TriggerExplodePair pair, List<EliminatedCoordInfo> infos, bool addDirectly)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                AddInfo(infos[i]);
            }


            if (addDirectly == false)
            {
                TriggerExpPairs.Add(pair);
            }
        }

        public void AddNormalInfo(EliminatedCoordInfo info)
        {
            NormalPairs.Add(info.Coord);
            AddInfo(info);

        }
    }

    public class BlockStatePair
    {
        public ICollectable Block;
        public bool IsDestroy;

        public BlockStatePair(ICollectable b, bool destory)
        {
            Block = b;
            IsDestroy = destory;
        }

        public BlockStatePair(ICollectable b)
        {
            Block = b;
        }
    }
    /// <summary>
    /// 消除点信息
    /// </summary>
    public class EliminatedCoordInfo
    {
        public Coordinate Coord;
        public TriggerInfo TriggerInfo;
        public List<BlockStatePair> EliminatedElements;

        public EliminatedCoordInfo(Coordinate c, List<BlockStatePair> e, TriggerInfo info)
        {
            Coord = c;
            EliminatedElements = e;
            TriggerInfo = info;
        }

        /// <summary>
        /// Returns the first element whose ID passes CoreDefine.IsBlock, cast with as, so a match
        /// that is not a CoreBlock gives null. It also returns null for a null list or no match.
        /// </summary>
        public CoreBlock GetBlock()
        {
            if (EliminatedElements == null)
            {
                return null;
            }
            for (int j = 0; j < EliminatedElements.Count; j++)
            {
                BlockStatePair pair = EliminatedElements[j];
                if (CoreDefine.IsBlock(pair.Block.ID))
                {

                    return pair.Block as CoreBlock;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first element that is not a pan block, or null if the list is null or holds
        /// only pan blocks.
        /// </summary>
        public ICollectable GetExceptPanBlock()
        {
            if (EliminatedElements == null)
            {
                return null;
            }
            for (int j = 0; j < EliminatedElements.Count; j++)
            {
                BlockStatePair pair = EliminatedElements[j];
                if (CoreDefine.IsPanBlock(pair.Block.ID) == false)
                {

                    return pair.Block;
                }
            }
            return null;
        }

    }

    public class GroupSwitchNode
    {
        SwitchType Type;
        CoreBlock Block;
    }
}
