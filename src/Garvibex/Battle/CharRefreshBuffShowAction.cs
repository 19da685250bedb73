namespace Garvibex.Battle
{
    /// <summary>
    /// Refreshes a character's look for its buffs (stun, stop...).
    /// </summary>
    public class CharRefreshBuffShowAction : BattleAction
    {
        private BattleCharController m_Controller;

        public CharRefreshBuffShowAction(BattleCharController controller)
        {
            m_Controller = controller;
        }

        public override void Run()
        {
            // A null controller makes this a step that does nothing.
            if (m_Controller != null)
            {
                m_Controller.RefreshBuffShow();
            }
        }
    }
}
