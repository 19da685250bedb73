/*
 * Gives one shared BlockSkillData table through Instance; the private constructor leaves the
 * static field's instance as the only one.
 */
namespace Garvibex
{
    public class BlockSkillDataManager : GameDataBase<BlockSkillData>
    {
        private BlockSkillDataManager() { }

        private static BlockSkillDataManager m_Instance = new BlockSkillDataManager();

        public static BlockSkillDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
