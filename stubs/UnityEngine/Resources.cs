// Stand-in for the Unity engine: Resources (reads EngineHost.ResourcesRoot), TextAsset and AssetBundle.
// A TextAsset comes from the file of that path with any extension; a prefab from EngineHost.PrefabResolver;
// any other asset (Sprite, Texture2D, AudioClip, Material, ...) is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        // The same path and type give the same asset object, as in Unity.
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || systemTypeInstance is null)
            {
                return null;
            }
            path = path.Replace('\\', '/').Trim('/');
            string assetName = path.Substring(path.LastIndexOf('/') + 1);
            bool anyType = systemTypeInstance == typeof(Object);
            if (anyType || systemTypeInstance == typeof(TextAsset))
            {
                TextAsset text = LoadText(path, assetName);
                if (text is object || !anyType)
                {
                    return text;
                }
            }
            if (anyType || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                GameObject prefab = LoadPrefab(path, assetName);
                if (prefab is null || anyType || systemTypeInstance == typeof(GameObject))
                {
                    return prefab;
                }
                return prefab.GetComponent(systemTypeInstance);
            }
            if (systemTypeInstance.IsAbstract || !typeof(Object).IsAssignableFrom(systemTypeInstance))
            {
                return null;
            }
            string key = systemTypeInstance.FullName + "|" + path;
            Object asset;
            if (s_Cache.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = assetName;
            s_Cache[key] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // Done at once.
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = new ResourceRequest();
            request.m_Asset = Load(path, typeof(T));
            request.SetDone();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed here, and the cache keeps every asset. Unity unloads the assets
            // that nothing references any more.
            AsyncOperation operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }

        private static TextAsset LoadText(string path, string assetName)
        {
            string root = EngineHost.ResourcesRoot;
            if (string.IsNullOrEmpty(root))
            {
                return null;
            }
            string folder = Path.GetDirectoryName(Path.Combine(root, path));
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string[] files = Directory.GetFiles(folder, assetName + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (Path.GetFileNameWithoutExtension(file) == assetName && extension != ".meta" && extension != ".cs")
                {
                    TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = assetName;
                    return asset;
                }
            }
            return null;
        }

        // A prefab is an asset: outside the scene, it gets no messages; Instantiate makes live copies of it.
        private static GameObject LoadPrefab(string path, string assetName)
        {
            string key = "GameObject|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached)
            {
                return (GameObject)cached;
            }
            Func<string, GameObject> resolver = EngineHost.PrefabResolver;
            GameObject prefab = resolver is null ? null : resolver(path);
            if (prefab == null)
            {
                return null;
            }
            if (!prefab.m_IsAsset)
            {
                bool wasActive = prefab.activeInHierarchy;
                prefab.transform.SetParent(null, false);
                prefab.m_IsAsset = true;
                Engine.ActiveStateChanged(prefab, wasActive);
            }
            prefab.name = assetName;
            s_Cache[key] = prefab;
            return prefab;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        // The file's text (UTF-8, a byte order mark dropped).
        public string text
        {
            get
            {
                int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
            }
        }

        public byte[] bytes
        {
            get
            {
                return m_Bytes;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    // No bundle is built here: a bundle file that exists opens as an empty bundle.
    public sealed class AssetBundle : Object
    {
        internal AssetBundle(string name)
        {
            this.name = name;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            // Opening the same file again gives one more bundle here. Unity returns null and logs
            // an error while a bundle with the same contents is still loaded.
            return new AssetBundle(Path.GetFileName(path));
        }

        public Object LoadAsset(string name)
        {
            return null;
        }

        /// <summary>
        /// Does nothing here. In Unity the bundle is released, and with true the objects loaded
        /// from it are destroyed too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
