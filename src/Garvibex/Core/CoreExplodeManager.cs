/*
 * Keeps a list of CoreBlock references in the order they were added, with no nulls and no
 * duplicates. AddComboBlocks fills it, IsInComboBlocks queries it, and ComboBlocks exposes the
 * live list. Only Clear empties it, so the list lasts until a caller clears it.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Remembers the blocks that explode together in a combo (two skill blocks switched into each other) this step.
    /// </summary>
    public class CoreExplodeManager
    {
        private CoreBlockPan m_pan;
        private List<CoreBlock> m_comboBlocks = new List<CoreBlock>();

        public CoreExplodeManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<CoreBlock> ComboBlocks
        {
            get { return m_comboBlocks; }
        }

        /// <summary>
        /// Each block is checked on its own: a null is skipped and a block already listed is not
        /// added again.
        /// </summary>
        public void AddComboBlocks(CoreBlock block1, CoreBlock block2)
        {
            if (block1 != null && !m_comboBlocks.Contains(block1))
            {
                m_comboBlocks.Add(block1);
            }
            if (block2 != null && !m_comboBlocks.Contains(block2))
            {
                m_comboBlocks.Add(block2);
            }
        }

        public bool IsInComboBlocks(CoreBlock block)
        {
            return block != null && m_comboBlocks.Contains(block);
        }

        public void Clear()
        {
            m_comboBlocks.Clear();
        }
    }
}
