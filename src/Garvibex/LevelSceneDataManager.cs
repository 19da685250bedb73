namespace Garvibex
{
    public class LevelSceneDataManager : GameDataBase<LevelSceneData>
    {
        private LevelSceneDataManager() { }

        private static LevelSceneDataManager m_Instance = new LevelSceneDataManager();

        public LevelSceneData GetSceneData(LevelScene scene)
        {
            // Rows are keyed by the LevelScene value as an int.
            return GetData((int)scene);
        }

        /// <summary>
        /// The scene's name in the current language; empty if the scene has no row.
        /// </summary>
        public string GetSceneName(LevelScene scene)
        {
            LevelSceneData data = GetSceneData(scene);
            // A scene without a row gives an empty name instead of looking up a string id.
            if (data == null)
            {
                return string.Empty;
            }
            return GameUtility.GetString(data.SceneNameId);
        }

        public static LevelSceneDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
