/*
 * Singleton holder for the gift-box table. It adds no methods, so all lookups come from the
 * GameDataBase base class.
 */
namespace Garvibex
{
    public class StoreGiftBoxDataManager : GameDataBase<StoreGiftBoxData>
    {
        private StoreGiftBoxDataManager() { }
        private static StoreGiftBoxDataManager m_Instance = new StoreGiftBoxDataManager();

        public static StoreGiftBoxDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
