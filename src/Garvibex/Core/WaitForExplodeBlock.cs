/*
 * Holds a block waiting to explode, along with its explode data and an optional integer exposed as
 * MatchID.
 */
namespace Garvibex.Core
{
    public class WaitForExplodeBlock
    {
        private CoreBlock           m_block;
        private CoreExplodeData     m_explodeData;
        private int                 m_id;

        /// <summary>
        /// This constructor leaves m_id at its default of 0.
        /// </summary>
        public WaitForExplodeBlock(CoreBlock b, CoreExplodeData data)
        {
            m_block = b;
            m_explodeData = data;
        }

        public WaitForExplodeBlock(CoreBlock b, CoreExplodeData data, int id)
        {
            m_block = b;
            m_explodeData = data;
            m_id = id;
        }

        public CoreBlock Block { get { return m_block; } }
        public CoreExplodeData ExpData { get { return m_explodeData; } }
        public int MatchID { get { return m_id; } }
    }
}
