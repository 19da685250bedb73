namespace Garvibex.Battle
{
    /// <summary>
    /// Plays the hit particle on a character (at its hit point or its feet); the next step waits the given time.
    /// </summary>
    public class CharHitEffectAction : BattleAction
    {
        private BattleCharController m_Controller;
        private int m_EffectId;
        private SkillHitPos m_HitPos;

        public CharHitEffectAction(BattleCharController controller, int effectId, SkillHitPos hitPos, float duration)
        {
            m_Controller = controller;
            m_EffectId = effectId;
            m_HitPos = hitPos;
            // A negative duration counts as 0.
            m_Duration = duration > 0f ? duration : 0f;
        }

        public override void Run()
        {
            // Effect id 0 plays no particle, but the step still waits its duration.
            if (m_Controller != null && m_EffectId != 0)
            {
                m_Controller.ShowHitEffect(m_EffectId, m_HitPos);
            }
        }
    }
}
