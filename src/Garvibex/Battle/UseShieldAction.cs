using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Shows a shield stopping an attack (its particle when useFx), and takes it away when it has no hp left.
    /// The callback, if any, is called once the shield is used.
    /// </summary>
    public class UseShieldAction : BattleAction
    {
        // The shield particle plays (and a broken shield goes) half a second after the hit.
        private const float m_ShieldFxTime = 0.5f;

        private ShieldObject m_Shield;
        private Callback m_Callback;
        private bool m_UseFx;

        public UseShieldAction(ShieldObject shield, Callback callback, bool useFx)
        {
            m_Shield = shield;
            m_Callback = callback;
            m_UseFx = useFx;
            // The step waits half a second only when the particle plays; without it the next step
            // follows at once.
            m_Duration = useFx ? m_ShieldFxTime : 0f;
        }

        public override void Run()
        {
            if (m_Shield != null)
            {
                m_Shield.Useage(m_Shield.ShieldHp, m_UseFx);
            }
            // The callback runs right away, before any delayed removal of the shield.
            if (m_Callback != null)
            {
                m_Callback();
            }
        }
    }
}
