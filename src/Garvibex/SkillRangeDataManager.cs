/*
 * Singleton table of SkillRangeData rows; SkillData.ParseCSV fetches range rows from it with
 * GetSafeData.
 */
using PelviRio;
namespace Garvibex
{
    public class SkillRangeDataManager : GameDataBase<SkillRangeData>
    {
        private SkillRangeDataManager() { }
        private static SkillRangeDataManager m_Instance = new SkillRangeDataManager();

        public static SkillRangeDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
