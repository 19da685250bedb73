namespace Garvibex.Battle
{
    /// <summary>
    /// Lets the enemy check its state after the player's attacks (e.g. goes undead at 0 hp).
    /// </summary>
    public class RefreshCharStateAction : BattleAction
    {
        private EnemyController m_Enemy;

        public RefreshCharStateAction(EnemyController enemy)
        {
            m_Enemy = enemy;
        }

        /// <summary>
        /// A null enemy makes this a no-op, so the sequence still moves on to its next step.
        /// </summary>
        public override void Run()
        {
            if (m_Enemy != null)
            {
                m_Enemy.RefreshCharState();
            }
        }
    }
}
