using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// Plays a particle at a place of the battle field (e.g. the aoe particle over a group); the next step waits the given time.
    /// </summary>
    public class BattleEffectAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private Transform m_Place;
        private int m_EffectId;

        public BattleEffectAction(BattleActionManager manager, Transform place, int effectId, float duration)
        {
            m_Manager = manager;
            m_Place = place;
            m_EffectId = effectId;
            // A negative duration is clamped to zero, so the next step never waits a negative
            // time.
            m_Duration = duration > 0f ? duration : 0f;
        }

        public override void Run()
        {
            // A missing manager or place, or an effect id of zero, shows nothing, but the duration
            // set above still applies.
            if (m_Manager != null && m_Place != null && m_EffectId != 0)
            {
                m_Manager.BattleEffectShow(m_Place, m_EffectId);
            }
        }
    }
}
