namespace Garvibex
{
    public class BlockObstacleDataManager : GameDataBase<BlockObstacleData>
    {
        private BlockObstacleDataManager() { }

        /// <summary>
        /// Created with the class; the private constructor keeps this the only instance.
        /// </summary>
        private static BlockObstacleDataManager m_Instance = new BlockObstacleDataManager();

        // Whether the block id is a scene obstacle (a row of the BlockObstacleData table).
        public bool Contains(int id)
        {
            return m_DataList.ContainsKey(id);
        }

        public static BlockObstacleDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
