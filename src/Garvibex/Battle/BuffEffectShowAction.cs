using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// Puts a buff's (hidden, preloaded) particle on the character and shows it.
    /// </summary>
    public class BuffEffectShowAction : BattleAction
    {
        private BattleCharController m_Controller;
        private GameObject m_Effect;

        public BuffEffectShowAction(BattleCharController controller, GameObject effect)
        {
            m_Controller = controller;
            m_Effect = effect;
        }

        public override void Run()
        {
            // A missing controller or effect makes this a no-op instead of throwing.
            if (m_Controller != null && m_Effect != null)
            {
                m_Controller.BuffEffectShow(m_Effect);
            }
        }
    }
}
