namespace Garvibex.Battle
{
    /// <summary>
    /// Plays a particle at a character's weapon (at the character when it has none); the next step waits the given time.
    /// </summary>
    public class CharWeaponEffectAction : BattleAction
    {
        private BattleCharController m_Controller;
        private int m_EffectId;

        public CharWeaponEffectAction(BattleCharController controller, int effectId, float duration)
        {
            m_Controller = controller;
            m_EffectId = effectId;
            m_Duration = duration > 0f ? duration : 0f;
        }

        public override void Run()
        {
            // Effect id 0 plays nothing, but the step still waits its duration.
            if (m_Controller == null || m_EffectId == 0)
            {
                return;
            }
            // A character with no weapon point gets the plain particle at the character, so the
            // effect still plays.
            if (m_Controller.CharWeaponPos != null)
            {
                m_Controller.ShowWeaponEffect(m_EffectId);
            }
            else
            {
                m_Controller.ShowEffect(m_EffectId);
            }
        }
    }
}
