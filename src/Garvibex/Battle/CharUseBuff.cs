namespace Garvibex.Battle
{
    /// <summary>
    /// Spends one use of a character's buff of the given type (e.g. the undamage shield that stops a hit),
    /// then refreshes how the buffs show.
    /// </summary>
    public class CharUseBuff : BattleAction
    {
        private BattleCharController m_Controller;
        private BattleBuffType m_Type;

        public CharUseBuff(BattleCharController controller, BattleBuffType type)
        {
            m_Controller = controller;
            m_Type = type;
        }

        public override void Run()
        {
            if (m_Controller != null)
            {
                m_Controller.UseBuffByType(m_Type);
                // The refresh comes after the use, so the shown buffs match the state that
                // UseBuffByType leaves.
                m_Controller.RefreshBuffShow();
            }
        }
    }
}
