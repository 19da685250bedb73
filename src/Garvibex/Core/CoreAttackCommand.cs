/*
 * A command of type Attack that carries an attack's count, the block types it comes from, miss and
 * resist flags and its attack type; whoever builds it fills them in.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    public class CoreAttackCommand : CoreCommand
    {
        private List<BlockType> m_blockTypes = new List<BlockType>();

        public int Count { get; set; }

        public List<BlockType> BlockTypes { get { return m_blockTypes; } }

        public bool IsMiss { get; set; }

        public bool IsResist { get; set; }

        public CoreAttackType AttackType { get; set; }

        public CoreAttackCommand() : base(CoreCommandType.Attack)
        {
        }
    }
}
