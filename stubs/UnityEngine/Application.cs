// Stand-in for the Unity engine: Application (paths, platform, reachability, Quit and OpenURL as values the host can read).
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        // EngineHost.PersistentDataPath; the folder is made if it is missing, as on a device.
        public static string persistentDataPath
        {
            get
            {
                string path = EngineHost.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The folder that holds Resources (src/Assets), as in the editor.
        public static string dataPath
        {
            get
            {
                return Path.GetDirectoryName(Path.GetFullPath(EngineHost.ResourcesRoot).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            }
        }

        public static string streamingAssetsPath
        {
            get
            {
                return Path.Combine(dataPath, "StreamingAssets");
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                return EngineHost.Platform;
            }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                return EngineHost.InternetReachability;
            }
        }

        // Nothing closes here: the host sees EngineHost.QuitRequested.
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        // Nothing opens here: the host sees the address in EngineHost.OpenedUrls.
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
        }
    }
}
