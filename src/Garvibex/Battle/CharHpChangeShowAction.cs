namespace Garvibex.Battle
{
    /// <summary>
    /// Moves a character's hp bar by the change (negative for damage, positive for heal).
    /// </summary>
    public class CharHpChangeShowAction : BattleAction
    {
        private BattleCharController m_Controller;
        private int m_Change;

        public CharHpChangeShowAction(BattleCharController controller, int change)
        {
            m_Controller = controller;
            m_Change = change;
        }

        public override void Run()
        {
            // Only the bar moves; the character's hp is not changed here, and nothing happens
            // without a UI controller.
            if (m_Controller != null && m_Controller.UIController != null)
            {
                m_Controller.ChangeHpShow(m_Change);
            }
        }
    }
}
