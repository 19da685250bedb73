/*
 * Gives one shared CoreBlockSpecialData table through Instance; the private constructor leaves the
 * static field's instance as the only one.
 */
namespace Garvibex
{
    public class BlockSpecialDataManager : GameDataBase<CoreBlockSpecialData>
    {
        private BlockSpecialDataManager() { }

        private static BlockSpecialDataManager m_Instance = new BlockSpecialDataManager();

        public static BlockSpecialDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
