using System.Collections;
using PelviRio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Garvibex
{
    /// <summary>
    /// Switches the game's scenes. A level is reached through the Loading scene: LoadLevel from a level records the
    /// level to load and opens the Loading scene; LoadingMain caches the level's assets and then calls LoadLevel again,
    /// which loads the level's scene asynchronously and calls back once it is loaded.
    /// CurrentLevel is Invalid on the title: until the first LoadLevel (the title scene is opened by the player, not by
    /// LoadLevel) and again once LoadLevel(Main) has brought the title back.
    /// </summary>
    public class LevelManager : Singleton<LevelManager>
    {
        /// <summary>
        /// Invalid rather than None: the title counts as no level until the first LoadLevel.
        /// </summary>
        private Level m_CurrentLevel = Level.Invalid;
        private Level m_LoadingLevel = Level.None;
        private Level m_LastLevel = Level.None;
        /// <summary>
        /// True from the second LoadLevel call, the one made in the Loading scene, until the target
        /// scene has loaded. Every LoadLevel in that window is dropped.
        /// </summary>
        private bool m_InLoading;
        /// <summary>
        /// Callback given to the first LoadLevel call. It is kept across the Loading scene and runs
        /// after the level loads, before the callback of the second call.
        /// </summary>
        private Callback m_PendingCallBack;

        public Level CurrentLevel
        {
            get { return m_CurrentLevel; }
            set { m_CurrentLevel = value; }
        }

        /// <summary>
        /// The level that the Loading scene is loading.
        /// </summary>
        public Level LoadingLevel
        {
            get { return m_LoadingLevel; }
        }

        /// <summary>
        /// The level that was left for the current one (the Loading scene in between does not count).
        /// </summary>
        public Level LastLevel
        {
            get { return m_LastLevel; }
        }

        public void Init()
        {
            m_InLoading = false;
            GameDebug.Log("LevelManager init, current level:" + m_CurrentLevel);
        }

        public void LoadLevel(Level level, Callback onLoaded = null)
        {
            if (m_InLoading)
            {
                GameDebug.LogWarning("LoadLevel " + level + " ignored: a scene is already loading");
                return;
            }
            // Second call: the Loading scene has been requested, so this call picks the target and
            // starts the real load.
            if (m_CurrentLevel == Level.Loading)
            {
                // SceneManager.LoadScene switches scenes only in the next frame, so right after
                // the first call the old scene is still active.
                if (SceneManager.GetActiveScene().name != GetSceneName(Level.Loading))
                {
                    // asked again before the Loading scene is open: the Loading scene will load this level instead
                    m_LoadingLevel = level;
                    return;
                }
                m_InLoading = true;
                StartCoroutine(LoadLevelAsync(level, onLoaded));
                return;
            }
            ChangeSceneArg arg = new ChangeSceneArg();
            arg.From = m_CurrentLevel;
            arg.To = level;
            // LastLevel must be taken before CurrentLevel is overwritten with Loading.
            m_LastLevel = m_CurrentLevel;
            m_LoadingLevel = level;
            m_CurrentLevel = Level.Loading;
            m_PendingCallBack = onLoaded;
            GameDebug.Log("LoadLevel " + level + " from " + arg.From);
            // Fired before LoadScene, while the scene being left is still active.
            Singleton<EventSystem>.Instance.FireSceneChangeEvent(this, arg);
            SceneManager.LoadScene(GetSceneName(Level.Loading));
        }

        private IEnumerator LoadLevelAsync(Level level, Callback onLoaded)
        {
            // CurrentLevel reports the target for the whole asynchronous load, not only once it
            // has finished.
            m_CurrentLevel = level;
            AsyncOperation operation = SceneManager.LoadSceneAsync(GetSceneName(level));
            while (!operation.isDone)
            {
                yield return null;
            }
            m_LoadingLevel = Level.None;
            m_InLoading = false;
            // Main is the title, so CurrentLevel goes back to Invalid as it was before the first
            // LoadLevel.
            if (level == Level.Main)
            {
                m_CurrentLevel = Level.Invalid;
            }
            GameDebug.Log("Level loaded:" + level);
            // Cleared before it runs, so a LoadLevel started from inside the callback keeps the
            // callback it records.
            Callback pending = m_PendingCallBack;
            m_PendingCallBack = null;
            if (pending != null)
            {
                pending();
            }
            if (onLoaded != null)
            {
                onLoaded();
            }
        }

        /// <summary>
        /// The scene of each level.
        /// </summary>
        public static string GetSceneName(Level level)
        {
            switch (level)
            {
                case Level.Main:
                    return "Main";
                case Level.World:
                    return "World";
                case Level.Battle:
                    return "Battle";
                case Level.Loading:
                    return "Loading";
                case Level.Movie:
                    return "Movie";
                case Level.FBMain:
                    return "FBMain";
                // Levels without a scene of their own, such as None, Invalid or MainMenu, open
                // World.
                default:
                    GameDebug.LogError("no scene for level " + level + ", loading World");
                    return "World";
            }
        }
    }
}
