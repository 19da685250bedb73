/*
 * Gives one shared CharModelData table through Instance; the private constructor leaves the static
 * field's instance as the only one.
 */
namespace Garvibex
{
    public class CharModelDataManager : GameDataBase<CharModelData>
    {
        private CharModelDataManager() { }

        private static CharModelDataManager m_Instance = new CharModelDataManager();

        public static CharModelDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
