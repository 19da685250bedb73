/*
 * Singleton holder for the wanted-enemy table. All lookups come from the GameDataBase base class.
 */
namespace Garvibex
{
    public class WantedDataManager : GameDataBase<WantedData>
    {
        private WantedDataManager() { }
        private static WantedDataManager m_Instance = new WantedDataManager();

        public static WantedDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
