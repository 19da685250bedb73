/*
 * Singleton holder for the panel animation table. All lookups come from the GameDataBase base
 * class.
 */
namespace Garvibex
{
    public class UIAnimationDataManager : GameDataBase<UIAnimationData>
    {
        private UIAnimationDataManager() { }
        private static UIAnimationDataManager m_Instance = new UIAnimationDataManager();

        public static UIAnimationDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
