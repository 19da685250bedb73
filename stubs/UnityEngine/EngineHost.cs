// Stand-in for the Unity engine: the host's side of it, which Unity's player keeps inside itself.
// The Player (stubs/Player) and the tests drive the engine through this class; the game never calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Application.persistentDataPath (made when first asked for).
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "Garvibex", "PersistentData");
        // The folder that Resources.Load reads (src/Assets/Resources).
        public static string ResourcesRoot = FindResourcesRoot();
        // Host name of a game URL -> "127.0.0.1:port" that WWW and UnityWebRequest send it to instead.
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
        // Builds the prefab that Resources.Load<GameObject>(path) returns (set by the host's scene and prefab table).
        // Return BuildPrefab(...): a prefab is an asset outside the scene. Resources.Load keeps one per path.
        public static Func<string, GameObject> PrefabResolver;
        // Builds the scene of that name (set by the host's scene and prefab table), with Build(...) for each root.
        public static Action<string> SceneBuilder;

        // SystemInfo.deviceUniqueIdentifier: by default a stable id made from this machine's and user's names.
        public static string DeviceUniqueIdentifier = MakeDeviceId();
        // Application.platform and Application.internetReachability.
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // The Animator's plain state rule (see Animator): how long a state lasts, and the state that follows when it ends
        // ("CharacterDie" -> "CharacterDisappear"), as an animation controller would have it.
        public static float AnimatorStateLength = 1f;
        public static readonly Dictionary<string, string> AnimatorExitStates = new Dictionary<string, string>();

        // Unity's Script Execution Order (a project setting): the scripts named here wake after the others that wake with
        // them (when a scene or object is loaded or switched on), in the order of their numbers; the rest count as 0.
        public static readonly Dictionary<string, int> ExecutionOrder = new Dictionary<string, int>();

        // Where Debug.Log* goes; null writes to standard error.
        public static Action<LogType, string> LogHandler;

        // What the game did that has no effect here: Application.Quit and Application.OpenURL.
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();

        // Exceptions thrown by the game's messages and coroutines; the engine logs them and goes on, as Unity does.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Runs one frame: Start for new behaviours, FixedUpdate, Update, coroutines, LateUpdate,
        // then the Destroys that are due and the scene loads asked for. Time advances by 1/30 s.
        public static void RunFrame()
        {
            Engine.RunFrame();
        }

        // Presses a key (Android's back button is Escape): it is down for the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.s_KeyDown = key;
            Engine.RunFrame();
            Input.s_KeyDown = KeyCode.None;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
            }
        }

        // Runs as many frames as cover that many seconds of game time.
        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds / Time.deltaTime - 1e-4));
        }

        // Destroys every object (without messages), forgets scenes, DontDestroyOnLoad, loaded assets and pending work,
        // and sets time and the random numbers back to their start. The settings above stay, except what the game did
        // (QuitRequested, OpenedUrls, Exceptions).
        public static void Reset()
        {
            Engine.Reset();
            Random.InitState(0);
            QuitRequested = false;
            OpenedUrls.Clear();
            Exceptions.Clear();
        }

        public static void SendApplicationPause(bool paused)
        {
            Engine.SendToAll(true, paused);
        }

        // The game goes to the background for that many seconds, as when the player leaves the app: it is paused, the
        // real-time clock moves on without frames, and it resumes.
        public static void Sleep(float seconds)
        {
            SendApplicationPause(true);
            Engine.SleptTime += seconds;
            SendApplicationPause(false);
            RunFrame();
        }

        public static void SendApplicationFocus(bool focused)
        {
            Engine.SendToAll(false, focused);
        }

        // The root objects of the loaded scene and of DontDestroyOnLoad, in the order they were made.
        public static List<GameObject> RootObjects
        {
            get
            {
                return Engine.RootObjects();
            }
        }

        public static string ActiveScene
        {
            get
            {
                return Engine.ActiveScene;
            }
        }

        // Loads a scene at once (SceneManager.LoadScene waits for the end of the frame).
        public static void LoadScene(string name)
        {
            Engine.LoadSceneNow(name, false);
        }

        // Makes a scene object the way a scene is loaded: the components are added without messages, each null
        // serialized field gets what Unity's loading would give it (a blank child object named after the field for an
        // object reference, filled the same way up to 3 levels and never with a type already being built above it;
        // a sibling component of the field's type if the object has one; "" for a string; an empty list or array),
        // then Awake and OnEnable run.
        public static GameObject Build(string name, params Type[] components)
        {
            return Engine.Build(name, components, false);
        }

        // The same, with the references that the scene's file sets beyond the blank fill: wire runs on the filled
        // object before Awake, as Unity sets a scene's saved references before it wakes its objects.
        public static GameObject Build(string name, Action<GameObject> wire, params Type[] components)
        {
            return Engine.Build(name, components, false, wire);
        }

        // Makes a prefab the same way, as an asset: outside the scene, no messages; Instantiate makes live copies.
        public static GameObject BuildPrefab(string name, params Type[] components)
        {
            return Engine.Build(name, components, true);
        }

        // Adds a component that a scene's or prefab's file holds on one of its objects (or takes the one it has, deeper
        // than Build fills): its null serialized fields are filled as Build fills them. Awake runs when the object next
        // wakes (at once if it is already live).
        public static Component AddFilled(GameObject go, Type type)
        {
            return Engine.AddFilled(go, type);
        }

        private static string FindResourcesRoot()
        {
            for (DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory); folder is object; folder = folder.Parent)
            {
                string candidate = Path.Combine(folder.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        // A stable id made from this machine's and user's names, and the place of a device of their own if given.
        public static string MakeDeviceId(string place = null)
        {
            string names = Environment.MachineName + "/" + Environment.UserName + (place == null ? string.Empty : "/" + place);
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(names));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
