using System.Collections.Generic;

namespace Garvibex.Battle
{
    /// <summary>
    /// Runs several action sequences at the same time (one per target, one per hit...).
    /// Its Duration is the longest sequence, so the step after it waits for all of them.
    /// </summary>
    public class SpawnAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private List<List<BattleAction>> m_Sequences = new List<List<BattleAction>>();

        public SpawnAction(BattleActionManager manager, List<List<BattleAction>> sequences)
        {
            m_Manager = manager;
            if (sequences != null)
            {
                for (int i = 0; i < sequences.Count; i++)
                {
                    // Null and empty sequences are dropped, so the manager only gets sequences
                    // that hold actions.
                    if (sequences[i] != null && sequences[i].Count > 0)
                    {
                        m_Sequences.Add(sequences[i]);
                    }
                }
            }
            RefreshDuration();
        }

        /// <summary>
        /// One sequence: the first action (e.g. the wait for the attack to land), then the list.
        /// </summary>
        public SpawnAction(BattleActionManager manager, BattleAction first, List<BattleAction> actions)
        {
            m_Manager = manager;
            List<BattleAction> sequence = new List<BattleAction>();
            if (first != null)
            {
                sequence.Add(first);
            }
            if (actions != null)
            {
                sequence.AddRange(actions);
            }
            // With neither part given nothing is added; the action then runs no sequences and
            // lasts zero seconds.
            if (sequence.Count > 0)
            {
                m_Sequences.Add(sequence);
            }
            RefreshDuration();
        }

        /// <summary>
        /// The duration is the longest sequence, not the sum. Example: sequences of 0.5 s and 1.2 s
        /// give 1.2 s.
        /// </summary>
        private void RefreshDuration()
        {
            m_Duration = 0f;
            for (int i = 0; i < m_Sequences.Count; i++)
            {
                float duration = MathUtility.GetDuration(m_Sequences[i]);
                if (duration > m_Duration)
                {
                    m_Duration = duration;
                }
            }
        }

        /// <summary>
        /// All sequences go to the manager in one call; a null manager skips them.
        /// </summary>
        public override void Run()
        {
            if (m_Manager != null)
            {
                m_Manager.RunSpawnAction(m_Sequences);
            }
        }
    }
}
