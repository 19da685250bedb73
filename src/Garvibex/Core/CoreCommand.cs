namespace Garvibex.Core
{
    /// <summary>
    /// A command the puzzle core sends to the battle side (collected blocks, eliminate info, attacks).
    /// </summary>
    public class CoreCommand
    {
        /// <summary>
        /// Set only by the constructor; Type has no setter, so a command keeps the type it was
        /// created with.
        /// </summary>
        protected CoreCommandType m_type;

        public CoreCommandType Type { get { return m_type; } }

        /// <summary>
        /// Whether the battle side has already sent the turn end (unlock) to the pan for this command.
        /// </summary>
        public bool IsSendUnLockPan { get; set; }

        /// <summary>
        /// The battle turn in which the command is performed.
        /// </summary>
        public int DoCommandBattleTurn { get; set; }

        /// <summary>
        /// Whether the eliminate came from a player's switch.
        /// </summary>
        public bool IsSwtiched { get; set; }

        public bool IsMoLiCanUseSkill { get; set; }

        /// <summary>
        /// Subclasses pass their fixed type here, so the type always matches the command class.
        /// </summary>
        public CoreCommand(CoreCommandType type)
        {
            m_type = type;
        }
    }
}
