/*
 * Singleton table of SkillData rows; each row resolves its range and action data while it parses.
 */
using PelviRio;
namespace Garvibex
{
    public class SkillDataManager : GameDataBase<SkillData>
    {
        private SkillDataManager() { }
        private static SkillDataManager m_Instance = new SkillDataManager();

        public static SkillDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
