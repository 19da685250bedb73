/*
 * Pairs a selected battle item's proper data with its UI button and tracks its stage, which starts
 * at Ready and is moved to Running or End by PuzzleProperManager.
 */
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using DG.Tweening;

namespace Garvibex.Core
{
    public class ProperState
    {
        BlockProper m_proper;
        UIBattleItem m_item;

        public ProperStage Stage;

        public ProperState(BlockProper p, UIBattleItem item)
        {
            m_proper = p;
            m_item = item;
            Stage = ProperStage.Ready;
        }

        public BlockProper Proper
        {
            get
            {
                return m_proper;
            }
        }

        public UIBattleItem Item
        {
            get
            {
                return m_item;
            }
        }

    }
}
