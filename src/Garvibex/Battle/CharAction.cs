using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Makes a character play one animation (attack, hit, die...). Its Duration is the given time
    /// (e.g. the attack's pre time, the gap before the next hit), or else the animation's own length.
    /// </summary>
    public class CharAction : BattleAction
    {
        private BattleCharController m_Controller;
        private CharActionType m_ActionType;

        public CharAction(float delay, BattleCharController controller, CharActionType type)
        {
            m_Controller = controller;
            m_ActionType = type;
            // A zero or negative delay becomes 0, so this step never holds the queue for a
            // negative time.
            m_Duration = delay > 0f ? delay : 0f;
        }

        public CharAction(BattleCharController controller, CharActionType type)
        {
            m_Controller = controller;
            m_ActionType = type;
            m_Duration = 0f;
            // Duration stays 0 when the controller or its CharInfo is missing, so the step takes
            // no time instead of throwing.
            if (controller != null && controller.CharInfo != null)
            {
                m_Duration = controller.CharInfo.GetActionTime(type);
            }
        }

        public CharActionType ActionType
        {
            get { return m_ActionType; }
        }

        public override void Run()
        {
            // A destroyed controller also compares equal to null here, so a character removed
            // earlier in the show only logs a warning.
            if (m_Controller == null)
            {
                GameDebug.LogWarning("CharAction: the character is gone, action: " + m_ActionType);
                return;
            }
            switch (m_ActionType)
            {
                // Some types share one trigger: Rebirth plays idle, Repel plays hit, Stop plays
                // fall down and Burst plays show.
                case CharActionType.Idle:
                case CharActionType.Rebirth:
                    m_Controller.TriggerIdle();
                    break;
                case CharActionType.Attack:
                    m_Controller.TriggerAttack();
                    break;
                case CharActionType.Hit:
                case CharActionType.Repel:
                    m_Controller.TriggerHit();
                    break;
                case CharActionType.Die:
                    m_Controller.TriggerDie();
                    break;
                case CharActionType.Run:
                    m_Controller.TriggerRun();
                    break;
                case CharActionType.Vertigo:
                    m_Controller.TriggerVertigo();
                    break;
                case CharActionType.Stop:
                case CharActionType.FallDown:
                    m_Controller.TriggerFallDown();
                    break;
                case CharActionType.Burst:
                case CharActionType.Show:
                    m_Controller.TriggerShow();
                    break;
                case CharActionType.Talk:
                    m_Controller.TriggerTalk();
                    break;
                case CharActionType.Conjure:
                    m_Controller.TriggerConjure();
                    break;
                case CharActionType.HeavyAttack:
                    m_Controller.TriggerHeavyAttack();
                    break;
                case CharActionType.Victory:
                    m_Controller.TriggerVictory();
                    break;
                case CharActionType.Fail:
                    m_Controller.TriggerFail();
                    break;
                case CharActionType.HeavyRun:
                    m_Controller.TriggerHeavyRun();
                    break;
                case CharActionType.MoveBack:
                    m_Controller.TriggerMoveBack();
                    break;
                // NullState, StateCount and any other value play nothing, but the step still keeps
                // its Duration.
                default:
                    break;
            }
        }
    }
}
