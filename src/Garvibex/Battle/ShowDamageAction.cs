/*
 * Holds either a SkillDamage or a plain int and, on Run, passes whichever it has to the manager's
 * matching ShowDamage overload; both constructors turn the millisecond wait into the seconds kept
 * in m_Duration.
 */
namespace Garvibex.Battle
{
    /// <summary>
    /// Shows a damage (or heal) number over a character. The last argument is a wait in milliseconds
    /// before the next step (0 at every call site).
    /// </summary>
    public class ShowDamageAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private BattleCharController m_Controller;
        private SkillDamage m_Damage;
        private int m_Value;

        public ShowDamageAction(BattleActionManager manager, BattleCharController controller, SkillDamage damage, int delayMilliseconds)
        {
            m_Manager = manager;
            m_Controller = controller;
            m_Damage = damage;
            SetDelay(delayMilliseconds);
        }

        public ShowDamageAction(BattleActionManager manager, BattleCharController controller, int value, int delayMilliseconds)
        {
            m_Manager = manager;
            m_Controller = controller;
            m_Value = value;
            SetDelay(delayMilliseconds);
        }

        private void SetDelay(int delayMilliseconds)
        {
            // Milliseconds to seconds: 250 gives 0.25; zero or a negative value gives no wait.
            m_Duration = delayMilliseconds > 0 ? delayMilliseconds * 0.001f : 0f;
        }

        public override void Run()
        {
            if (m_Manager == null || m_Controller == null)
            {
                return;
            }
            // The damage object wins when set; the int constructor leaves it null, and a null
            // damage given to the other constructor also lands in the int branch with m_Value at
            // its default 0.
            if (m_Damage != null)
            {
                m_Manager.ShowDamage(m_Controller, m_Damage);
            }
            else
            {
                m_Manager.ShowDamage(m_Controller, m_Value);
            }
        }
    }
}
