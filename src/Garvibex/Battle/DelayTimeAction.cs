namespace Garvibex.Battle
{
    /// <summary>
    /// Does nothing but wait the given time before the next step.
    /// </summary>
    public class DelayTimeAction : BattleAction
    {
        public DelayTimeAction(float delay)
        {
            // A negative delay counts as no wait.
            m_Duration = delay > 0f ? delay : 0f;
        }

        public override void Run()
        {
        }
    }
}
