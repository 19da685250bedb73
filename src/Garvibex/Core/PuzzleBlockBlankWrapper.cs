using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The wrapper of one cell covered by a big block. It shows nothing itself;
    /// the big block's picture is a PuzzleBlockBigWrapper.
    /// </summary>
    public class PuzzleBlockBlankWrapper : PuzzleBlockWrapper
    {
        /// <summary>
        /// Removes this cell's wrapper and, when its big block is dead, the big block's wrappers too.
        /// </summary>
        public override void Remove(bool shouldImmediately = true)
        {
            // Only a blank block links to a big block. Any other block skips the big block
            // removal.
            CoreBlankBlock blank = m_block as CoreBlankBlock;
            CoreBigBlock bigBlock = blank != null ? blank.BigBlock : null;
            // Runs only while the big block is dead and its wrapper can still be found.
            if (bigBlock != null && bigBlock.IsDead() && m_panScene != null
                && m_panScene.BigBlockManager.GetBigBlockWrapperByCoord(bigBlock.Coord) != null)
            {
                // Removes every blank of the big block (this one included) and the big wrapper.
                m_panScene.BigBlockManager.RemoveWrapper(bigBlock.Coord, shouldImmediately);
            }
            RemoveSelf(shouldImmediately);
        }

        /// <summary>
        /// Removes only this cell's wrapper.
        /// </summary>
        public void RemoveSelf(bool shouldImmediately)
        {
            // RemoveWrapper above may already have removed this blank, leaving m_block null.
            // Calling base.Remove then would Destroy the game object, so it is skipped.
            if (m_block == null)
            {
                return;
            }
            base.Remove(shouldImmediately);
        }
    }
}
