/*
 * Singleton table holding SevenDayRewardData rows apart from SevenDayRewardDataManager, with no
 * lookups of its own.
 */
using PelviRio;

namespace Garvibex
{
    public class SpeLoginRewardDataManager : GameDataBase<SevenDayRewardData>
    {
        private SpeLoginRewardDataManager() { }
        private static SpeLoginRewardDataManager m_Instance = new SpeLoginRewardDataManager();


        public static SpeLoginRewardDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
