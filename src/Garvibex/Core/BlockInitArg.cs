namespace Garvibex.Core
{
    /// <summary>
    /// Arguments to create a block.
    /// </summary>
    public class BlockInitArg
    {
        public int Id;
        public int BuffID;
        public Coordinate Coord;
        public CoreBlockPan Pan;
        public string Name;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockInitArg"/> class.
        /// </summary>
        /// <param name="pan">The pan the block belongs to.</param>
        public BlockInitArg(CoreBlockPan pan)
        {
            // Only Pan is set; the caller fills the rest. A BuffID of 0 means no buff.
            Pan = pan;
        }
    }
}
