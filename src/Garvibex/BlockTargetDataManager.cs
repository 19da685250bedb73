/*
 * Gives one shared CoreBlockTargetData table through Instance; the private constructor leaves the
 * static field's instance as the only one.
 */
namespace Garvibex
{
    public class BlockTargetDataManager : GameDataBase<CoreBlockTargetData>
    {
        private BlockTargetDataManager() { }

        private static BlockTargetDataManager m_Instance = new BlockTargetDataManager();

        public static BlockTargetDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
