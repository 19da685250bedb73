namespace Garvibex.Core
{
    /// <summary>
    /// How many blocks of one type were eliminated, and the attack they make.
    /// </summary>
    public class BlockEliminateInfo
    {
        public BlockType type;
        public CoreAttackType attackType;
        public int count;
    }
}
