using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// The block types eliminated in one turn, with how they attack.
    /// </summary>
    public class CoreEliminateInfoCommand : CoreCommand
    {
        /// <summary>
        /// Starts empty and is filled after construction.
        /// </summary>
        public List<BlockEliminateInfo> info = new List<BlockEliminateInfo>();

        /// <summary>
        /// The type is always EliminateInfo.
        /// </summary>
        public CoreEliminateInfoCommand() : base(CoreCommandType.EliminateInfo)
        {
        }
    }
}
