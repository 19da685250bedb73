namespace Garvibex.Battle
{
    /// <summary>
    /// Plays a particle on a character; the next step waits the given time.
    /// </summary>
    public class CharEffectAction : BattleAction
    {
        private BattleCharController m_Controller;
        private int m_EffectId;

        public CharEffectAction(BattleCharController controller, int effectId, float duration)
        {
            m_Controller = controller;
            m_EffectId = effectId;
            // A negative duration counts as 0.
            m_Duration = duration > 0f ? duration : 0f;
        }

        public override void Run()
        {
            // Effect id 0 plays no particle, but the step still waits its duration.
            if (m_Controller != null && m_EffectId != 0)
            {
                m_Controller.ShowEffect(m_EffectId);
            }
        }
    }
}
