using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Keeps the shield blocks on the board by the colour they guard: while a shield of a colour is on the board,
    /// the matches of that colour are absorbed by it.
    /// </summary>
    public class CoreShieldManager
    {
        private CoreBlockPan m_pan;
        private Dictionary<MatchType, List<CoreBlock>> m_shieldDict = new Dictionary<MatchType, List<CoreBlock>>();

        public CoreShieldManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<MatchType, List<CoreBlock>> ShieldDict
        {
            get { return m_shieldDict; }
        }

        public void Reset()
        {
            m_shieldDict.Clear();
        }

        public void AddShield(CoreBlock block)
        {
            // Shields are grouped by the colour their type maps to. Adding the same shield twice
            // has no effect.
            MatchType type = CoreDefine.ShieldTypeToMatchType(block.Type);
            if (!m_shieldDict.ContainsKey(type))
            {
                m_shieldDict.Add(type, new List<CoreBlock>());
            }
            if (!m_shieldDict[type].Contains(block))
            {
                m_shieldDict[type].Add(block);
            }
        }

        public void RemoveShield(CoreBlock block)
        {
            MatchType type = CoreDefine.ShieldTypeToMatchType(block.Type);
            if (m_shieldDict.ContainsKey(type))
            {
                m_shieldDict[type].Remove(block);
                // A colour's entry is dropped with its last shield, so an empty list is not kept
                // in the map.
                if (m_shieldDict[type].Count == 0)
                {
                    m_shieldDict.Remove(type);
                }
            }
        }

        /// <summary>
        /// Whether the block of this id is of a colour that a shield on the board guards.
        /// </summary>
        public bool IsBlockedByShield(int id)
        {
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            // Missing data, or data whose Id is 0, is never treated as blocked.
            if (data == null || data.Id == 0)
            {
                return false;
            }
            MatchType type = data.MatchData.MatchType;
            return m_shieldDict.ContainsKey(type) && m_shieldDict[type].Count > 0;
        }
    }
}
