// Stand-in for the Unity engine: UnityEngine.SceneManagement. A scene is loaded at the end of the frame, as in Unity:
// every root object that is not DontDestroyOnLoad is destroyed, then EngineHost.SceneBuilder builds the scene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string m_Name;

        public string name
        {
            get
            {
                return m_Name ?? string.Empty;
            }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            Scene scene = new Scene();
            scene.m_Name = Engine.ActiveScene;
            return scene;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.ScheduleSceneLoad(sceneName, mode == LoadSceneMode.Additive, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // Done at the end of the frame, or later while allowSceneActivation is false.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.ScheduleSceneLoad(sceneName, mode == LoadSceneMode.Additive, operation);
            return operation;
        }
    }
}
