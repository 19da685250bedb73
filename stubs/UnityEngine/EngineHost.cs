// Stand-in for the Unity engine: the host's side of it, which Unity's player keeps inside itself.
// The Player (stubs/Player) and the tests drive the engine through this class; the game never calls it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Application.persistentDataPath.
        public static string PersistentDataPath;
        // The folder that Resources.Load reads (src/Assets/Resources).
        public static string ResourcesRoot;
        // Host name of a game URL -> "127.0.0.1:port" that WWW and UnityWebRequest send it to instead.
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
        // Builds the prefab that Resources.Load<GameObject>(path) returns (set by the host's scene and prefab table).
        public static Func<string, GameObject> PrefabResolver;
        // Builds the scene of that name (set by the host's scene and prefab table).
        public static Action<string> SceneBuilder;
    }
}
