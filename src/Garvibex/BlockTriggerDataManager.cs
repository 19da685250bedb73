/*
 * Gives one shared BlockTriggerData table through Instance; the private constructor leaves the
 * static field's instance as the only one.
 */
namespace Garvibex
{
    public class BlockTriggerDataManager : GameDataBase<BlockTriggerData>
    {
        private BlockTriggerDataManager() { }

        private static BlockTriggerDataManager m_Instance = new BlockTriggerDataManager();

        public static BlockTriggerDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
