/*
 * Singleton table of MatesEquipData rows, with no lookups of its own beyond GameDataBase.
 */
using PelviRio;
namespace Garvibex
{
    public class MatesEquipDataManager : GameDataBase<MatesEquipData>
    {
        private MatesEquipDataManager() { }
        private static MatesEquipDataManager m_Instance = new MatesEquipDataManager();

        public static MatesEquipDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
