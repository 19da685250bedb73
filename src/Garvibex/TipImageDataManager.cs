/*
 * Singleton holder for the tip image table. All lookups come from the GameDataBase base class.
 */
namespace Garvibex
{
    public class TipImageDataManager : GameDataBase<TipImageData>
    {
        private TipImageDataManager() { }
        private static TipImageDataManager m_instance = new TipImageDataManager();

        public static TipImageDataManager Instance
        {
            get
            {
                return m_instance;
            }
        }
    }
}
