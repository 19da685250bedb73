namespace Garvibex.Core
{
    /// <summary>
    /// How many blocks of one type were eliminated, and the attack they make. A command's infos sort by block type,
    /// the order the mates of those types attack in.
    /// </summary>
    public class BlockEliminateInfo : System.IComparable<BlockEliminateInfo>
    {
        public BlockType type;
        public CoreAttackType attackType;
        public int count;

        public int CompareTo(BlockEliminateInfo other)
        {
            // Only the numeric block type decides the order; attack type and count take no part.
            return ((int)type).CompareTo((int)other.type);
        }
    }
}
