/*
 * Singleton holder for the tip text table. All lookups come from the GameDataBase base class.
 */
namespace Garvibex
{
    public class TipTextDataManager : GameDataBase<TipTextData>
    {
        private TipTextDataManager() { }
        private static TipTextDataManager m_instance = new TipTextDataManager();

        public static TipTextDataManager Instance
        {
            get
            {
                return m_instance;
            }
        }
    }
}
