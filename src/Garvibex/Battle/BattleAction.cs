namespace Garvibex.Battle
{
    // One step of a battle's show (a move, an effect, a callback): BattleActionManager runs it,
    // then waits its Duration before the next step.
    public abstract class BattleAction
    {
        protected float m_Duration;

        public float Duration
        {
            get { return m_Duration; }
        }

        /// <summary>
        /// Run is called before Duration is read. A Run that sets m_Duration therefore changes how
        /// long the sequence waits after this step.
        /// </summary>
        public abstract void Run();
    }
}
