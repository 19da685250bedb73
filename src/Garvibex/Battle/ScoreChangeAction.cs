namespace Garvibex.Battle
{
    /// <summary>
    /// Adds to the battle score (the damage dealt to the enemy).
    /// </summary>
    public class ScoreChangeAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private int m_Change;

        public ScoreChangeAction(BattleActionManager manager, int change)
        {
            m_Manager = manager;
            m_Change = change;
        }

        /// <summary>
        /// A null manager makes this a no-op; otherwise the change is passed on as given, sign
        /// included.
        /// </summary>
        public override void Run()
        {
            if (m_Manager != null)
            {
                m_Manager.ChangeScoreAction(m_Change);
            }
        }
    }
}
