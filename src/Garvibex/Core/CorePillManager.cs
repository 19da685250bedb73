/*
 * Tracks pill blocks; Perform picks those whose LifeCD has run out, passes each to the pan as a
 * LiftCD match unit, and returns them. CoreInjectionManager removes the pills it converts through
 * RemovePill.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    public class CorePillManager
    {
        private CoreBlockPan            m_Pan;
        private List<CoreBlock>         m_PillList = new List<CoreBlock>();

        public CorePillManager(CoreBlockPan pan)
        {
            m_Pan = pan;
        }

        public List<CoreBlock> PillList { get { return m_PillList; } }

        public void Reset()
        {
            m_PillList.Clear();
        }

        public void AddPill(CoreBlock block )
        {
            // There is no duplicate check, so the same block added twice is listed twice.
            m_PillList.Add(block);
        }

        public void RemovePill(CoreBlock block)
        {
            if (m_PillList.Count > 0)
            {
                if (m_PillList.Contains(block))
                {
                    m_PillList.Remove(block);
                }
            }
        }

        public List<CoreBlock> Perform()
        {
            List<CoreBlock>    blocks    = new List<CoreBlock>();
            for (int i = 0; i < PillList.Count; i++)
            {
                CoreBlock    block   = PillList[i];
                // A LifeCD at or below 0 counts as run out; Perform leaves the pill in the list.
                if (block.Data.TurnData.LifeCD <= 0)
                {
                    blocks.Add(block);
                    CoreMatchListUnit   unit    = new CoreMatchListUnit(block, TriggerType.LiftCD);
                    m_Pan.AddMatchedUnit(unit);
                }
            }

            return blocks;
        }
    }
}
