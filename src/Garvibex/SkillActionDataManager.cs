/*
 * Singleton table of SkillActionData; SkillData.ParseCSV reads rows from it through GetSafeData.
 */
using PelviRio;
namespace Garvibex
{
    public class SkillActionDataManager : GameDataBase<SkillActionData>
    {
        private SkillActionDataManager() { }
        private static SkillActionDataManager m_Instance = new SkillActionDataManager();

        public static SkillActionDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
