/*
 * A BlockCollect command that owns a CoreBlockCounter, created on construction for the board it is
 * given.
 */
namespace Garvibex.Core
{
    /// <summary>
    /// The blocks collected by an eliminate.
    /// </summary>
    public class CoreBlockCollectCommand : CoreCommand
    {
        private CoreBlockCounter m_counter;

        public CoreBlockCounter counter { get { return m_counter; } }

        public CoreBlockCollectCommand(CoreBlockPan pan) : base(CoreCommandType.BlockCollect)
        {
            m_counter = new CoreBlockCounter(pan);
        }
    }
}
