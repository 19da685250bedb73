/*
 * Loads, caches and pools game assets in Unity, tracking where each asset lives (Resources, a
 * sandbox folder under persistent data, or StreamingAssets) through two text tables kept in the
 * persistent data path. Init must run first: it reads the bundle table, then merges the persisted
 * asset table with the one shipped in Resources, deleting superseded sandbox bundles and rewriting
 * both files when needed. Requests then go through LoadInstance or Load, which try the
 * inactive-object pool, then the asset cache, then a synchronous load from Resources or an
 * AssetBundle. CacheGameObject does similar work in coroutines to prefill the pool, DeSpawn parks
 * instances inactive under this manager keyed by object name, and ClearAsset tears pools and
 * caches down together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PelviRio;
using Garvibex.UI;


namespace Garvibex
{
	/// <summary>
	/// Singleton holding every asset table and pool; its own transform is the parent of each pooled
	/// object, so destroying this GameObject destroys the pooled copies with it.
	/// </summary>
	public class AssetManager : Singleton<AssetManager>
	{
		/// <summary>
		/// File names under the persistent data path for the asset table (name, version, folder,
		/// bundle, dependencies) and the bundle table (name, version, md5, length), written by
		/// ReWriteResInfoFile and ReWriteAssetInfoFile.
		/// </summary>
		public const string GameAssetInfoName = "GameAssetInfo.txt";
		public const string AssetBundleInfoName = "AssetbundleInfo.txt";

		/// <summary>
		/// Asset table keyed by FileName; it decides which folder and bundle a load reads from, so
		/// names missing here load only when already in the cache or pool.
		/// </summary>
		private Dictionary<string,GameAssetInfo> m_GameAssetInfos = new Dictionary<string, GameAssetInfo>();
		/// <summary>
		/// Bundles loaded as dependencies of some asset; once stored they stay loaded, as nothing
		/// in this class unloads or removes them.
		/// </summary>
		private Dictionary<string,AssetBundle> m_DependenciesAsset = new Dictionary<string, AssetBundle>();
		/// <summary>
		/// Bundle table keyed by bundle name; changed in memory by ChangeAssetbundleInfo and
		/// DelUnUsedAssetBundle and persisted by ReWriteAssetInfoFile.
		/// </summary>
		private Dictionary<string,AssetbundleInfo> m_AssetbundleInfos = new Dictionary<string, AssetbundleInfo>();
		/// <summary>
		/// Loaded asset objects keyed by the object's own name; lookups use the requested FileName,
		/// so a hit needs the asset's name to equal that FileName.
		/// </summary>
		private Dictionary<string,GameAsset> m_AssetCache = new Dictionary<string, GameAsset>();
		/// <summary>
		/// Inactive instances waiting for reuse, keyed by GameObject name and served first in,
		/// first out.
		/// </summary>
		private Dictionary<string,Queue<GameObject>> m_ObjectPool = new Dictionary<string, Queue<GameObject>>();
		/// <summary>
		/// Bundles loaded with cachebundle set, kept until DelAssetbundleCache unloads them.
		/// </summary>
		private Dictionary<string,AssetBundle> m_AssetbundleCache = new Dictionary<string, AssetBundle>();

		private string m_PersistentDataPath = string.Empty;
		private string m_StreamingAssetsPath = string.Empty;
        /// <summary>
        /// Latest async requests, read by LoadProgress; the WWW one is cleared after each bundle
        /// download, while the ResourceRequest one stays set once assigned.
        /// </summary>
        private ResourceRequest m_ResLoadProgress = null;
        private WWW m_WWWLoadProgress = null;

        /// <summary>
        /// Chosen from system memory by InitCacheType; this class only exposes it.
        /// </summary>
        private AssetCacheType m_CacheType;
        private bool m_HadInitGameManager = false;


        public Dictionary<string,GameAssetInfo> GameAssetInfos
		{
			get
			{
				return m_GameAssetInfos;
			}
		}

        public Dictionary<string, AssetbundleInfo> AssetbundleInfos
        {
            get
            {
                return m_AssetbundleInfos;
            }
        }

        public AssetCacheType CacheType
        {
            get
            {
                return m_CacheType;
            }
        }

        public bool HadInitGameManager
        {
            get
            {
                return m_HadInitGameManager;
            }
            set
            {
                m_HadInitGameManager = value;
            }
        }

        public string PersistentDataPath
        {
            get
            {
                return m_PersistentDataPath;
            }
        }

        public string StreamingAssetsPath
        {
            get
            {
                return m_StreamingAssetsPath;
            }
        }


        /// <summary>
        /// The bundle table must load before the asset table, because InitGameAssetInfos may delete
        /// a sandbox bundle and rewrite the bundle file from m_AssetbundleInfos; in the reverse
        /// order that rewrite would start from an empty table and drop every persisted bundle
        /// entry.
        /// </summary>
        public void Init()
		{
			m_PersistentDataPath = Application.persistentDataPath;
			m_StreamingAssetsPath = Application.streamingAssetsPath;
            InitCacheType();

			InitAssetbundleInfos();
			InitGameAssetInfos();
        }

		/// <summary>
		/// This is just use in editor
		/// </summary>
		public void InitInEditor()
		{
			m_PersistentDataPath = Application.persistentDataPath;
			m_StreamingAssetsPath = Application.streamingAssetsPath;
            InitCacheType();
            InitAssetbundleInfos();
            InitGameAssetInfos();
        }

        /// <summary>
        /// Progress from 0 to 1 of the current async load; once any ResourceRequest has been
        /// started it takes precedence over a bundle download, since m_ResLoadProgress is not
        /// cleared in this class, and 0 comes back when neither exists.
        /// </summary>
        public float LoadProgress
        {
            get
            {
                float Progress = 0;
                if (m_ResLoadProgress!=null)
                {
                    Progress = m_ResLoadProgress.progress;
                }
                else if(m_WWWLoadProgress!=null)
                {
                    Progress = m_WWWLoadProgress.progress;
                }
                return Progress;
            }
        }

        void InitCacheType()
        {
            // systemMemorySize is in megabytes: 2048 gives CacheInScene, while exactly 1024 or
            // less gives NotCache.
            int mem = SystemInfo.systemMemorySize;

            if (mem > 1024)
            {
                m_CacheType = AssetCacheType.CacheInScene;
            }
            else
            {
                m_CacheType = AssetCacheType.NotCache;
            }

            GameDebug.LogWarning(string.Format("systemmemory:{0},cachetype:{1}", mem, m_CacheType.ToString()));
        }

        void InitCamera()
        {
            GameObject go = new GameObject();
            go.transform.SetParent(this.transform);
            Camera cam = go.AddComponent<Camera>();
            cam.depth = -10;
            cam.farClipPlane = 100;
            cam.nearClipPlane = -100;
            cam.orthographicSize = 100;
        }

        #region AssetbundleInfo
        /// <summary>
        /// Replaces the bundle table wholesale with the parsed file; without a file the table keeps
        /// its current contents, empty on first run.
        /// </summary>
        void InitAssetbundleInfos()
		{
			string PathName = GameUtility.PlatformPersistentDataPath(AssetBundleInfoName);
			FileInfo fi = new FileInfo (PathName);
			if (fi.Exists == true) {
				using (StreamReader sr = fi.OpenText()) {
					m_AssetbundleInfos = GameUtility.ReadAssetbundleInfoText(sr.ReadToEnd());
				}
			}
		}

		/// <summary>
		/// Stores a new AssetbundleInfo built from info under its bundle name, replacing any entry;
		/// nothing reaches disk until ReWriteAssetInfoFile.
		/// </summary>
		public void ChangeAssetbundleInfo(AssetbundleInfo info)
		{
			AssetbundleInfo newinfo = new AssetbundleInfo(info);
			m_AssetbundleInfos[info.AssetbundleName] = newinfo;
		}

		/// <summary>
		/// Writes one line per bundle as name,version,md5,lenght, in dictionary enumeration order.
		/// </summary>
		public void ReWriteAssetInfoFile()
		{
			string PathName = GameUtility.PlatformPersistentDataPath(AssetBundleInfoName);
			FileInfo fi = new FileInfo (PathName);

			string txt = string.Empty;
			List<string> content = new List<string>();
			Dictionary<string,AssetbundleInfo>.Enumerator iter = m_AssetbundleInfos.GetEnumerator();
			while (iter.MoveNext()) {
				AssetbundleInfo GAInfo = iter.Current.Value;
				content.Add(GAInfo.AssetbundleName);
				content.Add(",");
				content.Add(GAInfo.Version);
				content.Add(",");
				content.Add(GAInfo.Md5);
				content.Add(",");
				content.Add(GAInfo.lenght);
				content.Add("\n");
			}
			// Drops the trailing newline token; an empty table added nothing, so the guard avoids
			// RemoveAt(-1), which would throw.
			if (m_AssetbundleInfos.Count > 0)
				content.RemoveAt (content.Count - 1);

			txt = string.Concat (content.ToArray());
			// The old file is deleted and recreated rather than appended, and WriteLine still ends
			// it with one line terminator; e.g. bundles a and b give "a,1,m1,10\nb,2,m2,20" plus
			// that terminator.
			if (fi.Exists == true) {
				fi.Delete();
			}
			using (StreamWriter sw = fi.CreateText()) {
				sw.WriteLine(txt);
			}
		}
        #endregion

        #region GameAssetInfo

        /// <summary>
        /// Merges the shipped table into the persisted one: names only in the shipped table are
        /// added, persisted-only names are kept, and when both differ in FileVersion the shipped
        /// entry wins only if BuildUtility.CompareVersion(shipped, persisted) returns true. The
        /// file is rewritten once at the end, and only if an entry was added or replaced.
        /// </summary>
        void InitGameAssetInfos()
		{
			Dictionary<string,GameAssetInfo> ResFileInfos = ReadResFileInfo ();

			string PathName = GameUtility.PlatformPersistentDataPath(GameAssetInfoName);
			FileInfo fi = new FileInfo (PathName);
			// With no persisted file the table stays empty, so every shipped entry is added and
			// the file gets written.
			if (fi.Exists == true) {
				using (StreamReader sr = fi.OpenText()) {
					m_GameAssetInfos = GameUtility.ReadGameAssetInfoText(sr.ReadToEnd());
				}
			}
			bool IsChange = false;

			Dictionary<string,GameAssetInfo>.Enumerator iter = ResFileInfos.GetEnumerator ();
			while (iter.MoveNext()) {
				if (m_GameAssetInfos.ContainsKey (iter.Current.Key) == true) {
					if (iter.Current.Value.FileVersion != m_GameAssetInfos [iter.Current.Key].FileVersion) {
						bool Newer = BuildUtility.CompareVersion (iter.Current.Value.FileVersion, m_GameAssetInfos [iter.Current.Key].FileVersion);
						if (Newer == true) {
							IsChange = true;
							m_GameAssetInfos [iter.Current.Key] = iter.Current.Value;
							//if use the newer version ,del the assetbundle in sandbox
							if(m_GameAssetInfos[iter.Current.Key].SaveFolder == AssetSaveFolder.sandBox)
							{
								string bundlename = m_GameAssetInfos[iter.Current.Key].SavePath;
								if(!IsAssetBundleUsed(bundlename))
								{
									DelUnUsedAssetBundle(bundlename);
								}
							}
						}
					}
				} else {
					IsChange = true;
					m_GameAssetInfos [iter.Current.Key] = iter.Current.Value;
				}
			}


			if (IsChange == true) {
				ReWriteResInfoFile();
			}
		}

		/// <summary>
		/// Stores a new GameAssetInfo built from info under info.FileName, replacing any entry;
		/// persisted only by ReWriteResInfoFile.
		/// </summary>
		public void ChangeGameAssetInfo(GameAssetInfo info)
		{
			GameAssetInfo newgameasset = new GameAssetInfo (info);
			m_GameAssetInfos [info.FileName] = newgameasset;
		}

		/// <summary>
		/// One line per asset as FileName,FileVersion,SaveFolder as an
		/// integer,SavePath,dependencies joined by "|"; e.g. dependencies common and fx end the
		/// line with ",common|fx", and an asset with none ends it with a bare comma.
		/// </summary>
		public void ReWriteResInfoFile()
		{
			string PathName = GameUtility.PlatformPersistentDataPath(GameAssetInfoName);
			FileInfo fi = new FileInfo (PathName);

			string txt = string.Empty;
			List<string> content = new List<string>();
			Dictionary<string,GameAssetInfo>.Enumerator iter = m_GameAssetInfos.GetEnumerator();
			while (iter.MoveNext()) {
				GameAssetInfo GAInfo = iter.Current.Value;
				content.Add(GAInfo.FileName);
				content.Add(",");
				content.Add(GAInfo.FileVersion);
				content.Add(",");
                content.Add(((int)GAInfo.SaveFolder).ToString());
				content.Add(",");
				content.Add(GAInfo.SavePath);
				content.Add(",");
				for (int i=0; i<GAInfo.Dependencies.Count; i++) {
					content.Add(GAInfo.Dependencies[i]);
					content.Add("|");
				}
				// Removes the final "|" only when one was written, so no dependency list ends with
				// a separator.
				if (GAInfo.Dependencies.Count > 0)
					content.RemoveAt (content.Count - 1);

				content.Add("\n");
			}
			if (m_GameAssetInfos.Count > 0)
				content.RemoveAt (content.Count - 1);

			txt = string.Concat (content.ToArray());
			if (fi.Exists == true) {
				fi.Delete();
			}
			using (StreamWriter sw = fi.CreateText()) {
				sw.WriteLine(txt);
			}
		}

		/// <summary>
		/// True when any sandBox entry uses the bundle as SavePath or lists it as a dependency;
		/// Resources and StreamingAssets entries are ignored, and the scan does not stop at the
		/// first match.
		/// </summary>
		private bool IsAssetBundleUsed(string AssetbundleName)
		{
			bool IsUsed = false;
			Dictionary<string,GameAssetInfo>.Enumerator iter = m_GameAssetInfos.GetEnumerator();
			while (iter.MoveNext()) {
                if (iter.Current.Value.SaveFolder == AssetSaveFolder.sandBox)
                {
                    if (iter.Current.Value.SavePath == AssetbundleName || iter.Current.Value.Dependencies.Contains(AssetbundleName))
                    {
                        IsUsed = true;
                    }
                }
			}
			return IsUsed;
		}

		/// <summary>
		/// Deletes the bundle file from the persistent data path if present, drops its bundle-table
		/// entry and rewrites the bundle file at once, so each call costs a full file write.
		/// </summary>
		private void DelUnUsedAssetBundle(string AssetbundleName)
		{
			string PathName = GameUtility.PlatformPersistentDataPath(AssetbundleName);
			FileInfo fi = new FileInfo (PathName);
			if (fi.Exists == true) {
				fi.Delete();
			}
			m_AssetbundleInfos.Remove (AssetbundleName);
            ReWriteAssetInfoFile();
		}
        /// <summary>
        /// Names missing from the table report resources as the folder.
        /// </summary>
        public AssetSaveFolder GetAssetSaveFolder(string FileName)
        {
            AssetSaveFolder folder = AssetSaveFolder.resources;
            if (m_GameAssetInfos.ContainsKey(FileName) == true)
            {
                folder = m_GameAssetInfos[FileName].SaveFolder;
            }
            return folder;
        }

        /// <summary>
        /// Reads the shipped table from the Resources text asset ResourcesFileInfo; when it is
        /// missing the error is logged and an empty table comes back, so the merge in
        /// InitGameAssetInfos adds nothing.
        /// </summary>
        private Dictionary<string,GameAssetInfo> ReadResFileInfo()
		{
			Dictionary<string, GameAssetInfo> ResFileInfos = new Dictionary<string, GameAssetInfo>();
			TextAsset GameAssetInfoAsset = Resources.Load("ResourcesFileInfo", typeof(TextAsset)) as TextAsset;
			if (GameAssetInfoAsset == null) {
				GameDebug.LogError ("ResourcesFileInfo is null!!");
			} else {
				ResFileInfos = GameUtility.ReadGameAssetInfoText (GameAssetInfoAsset.text);
				GameAssetInfoAsset = null;
			}
			return ResFileInfos;
        }
        #endregion
        #region GameObject

        /// <summary>
        /// Prefills the pool toward count instances of FileName; already pooled copies are
        /// subtracted first, e.g. count 5 with 2 pooled asks for 3 more, and a result of 0 or less
        /// just runs the callback.
        /// </summary>
        public void CacheGameObject(string FileName, int count, Callback callback = null)
        {
            count -= GetObjectInPoolCount(FileName);
            if (count <= 0)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            if (m_AssetCache.ContainsKey(FileName) == true)
            {
                AddCacheToObjectPool(m_AssetCache[FileName].Asset,count);
                // The callback runs as soon as the pooling coroutine reaches its first yield, so
                // the new copies enter the pool a frame later.
                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                if (m_GameAssetInfos.ContainsKey(FileName) == true)
                {
                    GameAssetInfo Info = m_GameAssetInfos[FileName];
                    // Resources entries load through Resources.LoadAsync, sandBox and
                    // StreamingAssets entries through a bundle download; both coroutines invoke
                    // the callback even when loading fails.
                    switch (Info.SaveFolder)
                    {
                        case AssetSaveFolder.resources:
                            StartCoroutine(LoadAssetAsyncFromRes(Info, count, callback));
                            break;
                        case AssetSaveFolder.sandBox:
                        case AssetSaveFolder.streamingAssets:
                            StartCoroutine(LoadAssetAsyncFromBundle(Info, count, callback));
                            break;
                    }
                }
                else
                {
                    // Unknown names call back immediately without loading anything.
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Polls the request once per frame and exposes it through LoadProgress; a loaded asset is
        /// cached with its count flag set and then pooled.
        /// </summary>
        IEnumerator LoadAssetAsyncFromRes(GameAssetInfo assetInfo, int count, Callback callback)
        {
            Object asset = null;
            ResourceRequest quest = Resources.LoadAsync<GameObject>(assetInfo.SavePath);
            m_ResLoadProgress = quest;
            while (!quest.isDone)
            {
                yield return 1;
            }
            if (quest.asset != null)
            {
                asset = quest.asset;
                quest = null;
            }
            if (asset != null)
            {
                AddAsset(asset,true);
                AddCacheToObjectPool(asset, count);
            }
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Downloads each dependency not yet held with WWW and keeps it in m_DependenciesAsset;
        /// files absent on disk are logged and skipped, and a failed download stores nothing.
        /// </summary>
        IEnumerator LoadAssetAsyncFromBundle(GameAssetInfo assetInfo, int count, Callback callback)
        {
            //cache dependencies assets
            for (int i = 0; i < assetInfo.Dependencies.Count; i++)
            {
                string dependasset = assetInfo.Dependencies[i];
                if (m_DependenciesAsset.ContainsKey(dependasset) == false)
                { 
                    string dependfilepath = GameUtility.PlatformAssetDataPath(assetInfo.SaveFolder, dependasset);
                    FileInfo dependt = new FileInfo(dependfilepath);
                    if (dependt.Exists == true)
                    {
                        dependfilepath = GameUtility.PlatformPath(dependfilepath);
                        WWW dataAsset = new WWW(dependfilepath);
                        // Set for the length of the download so LoadProgress can report it, then
                        // cleared.
                        m_WWWLoadProgress = dataAsset;
                        yield return dataAsset;
                        m_WWWLoadProgress = null;
                        if (string.IsNullOrEmpty(dataAsset.error) && dataAsset.isDone)
                        {
                            AssetBundle dependassetbundle = dataAsset.assetBundle;
                            if (dependassetbundle != null)
                            {
                                GameDebug.Log("Load DependAsset:" + dependassetbundle.name);
                                m_DependenciesAsset[dependasset] = dependassetbundle;
                            }
                        }
                    }
                    else
                    {
                        GameDebug.Log("can't find file:" + dependasset);
                    }
                }
            }
            //load main assets ,and save the dependencies assets
            string FileName = assetInfo.FileName;
            string assetbundleName = assetInfo.SavePath;
            // When the main bundle is already held as a dependency it is read from there and left
            // loaded; otherwise it is downloaded, the asset extracted and the bundle unloaded with
            // Unload(false), which frees the bundle but keeps the extracted asset alive.
            if (m_DependenciesAsset.ContainsKey(assetbundleName) == false)
            {
                string filePath = GameUtility.PlatformAssetDataPath(assetInfo.SaveFolder, assetbundleName);
                FileInfo t = new FileInfo(filePath);
                if (t.Exists == true)
                {
                    filePath = GameUtility.PlatformPath(filePath);
                    WWW dataAsset = new WWW(filePath);
                    m_WWWLoadProgress = dataAsset;
                    yield return dataAsset;
                    m_WWWLoadProgress = null;
                    if (string.IsNullOrEmpty(dataAsset.error) && dataAsset.isDone)
                    {
                        AssetBundle assetbundle = dataAsset.assetBundle;

                        if (assetbundle != null)
                        {
                            Object loadasset = assetbundle.LoadAsset(FileName);
                            
                            if (loadasset != null)
                            {
                                GameDebug.Log("Load Asset:" + loadasset.name);
                                AddAsset(loadasset, true);
                                AddCacheToObjectPool(loadasset, count);
                            }
                            assetbundle.Unload(false);
                            
                        }
                    }
                }
                else
                {
                    GameDebug.Log("can't find file:" + assetbundleName);
                }
            }
            else
            {
                Object loadasset = m_DependenciesAsset[assetbundleName].LoadAsset(FileName);
                if(loadasset!=null)
                {
                    AddAsset(loadasset, true);
                    AddCacheToObjectPool(loadasset, count);
                }
            }
            // Reached on every path, including missing files and failed downloads.
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        /// <summary>
        /// Instantiates UIName under parent and returns its T component, or null when no instance
        /// comes back or it lacks T.
        /// </summary>
        public T LoadUIScript<T>(string UIName, Transform parent) where T : MonoBehaviour
        {
            T script = null;
            GameObject instantobj = LoadInstance(UIName);
            if (instantobj != null)
            {
                instantobj.transform.SetParent(parent);
                RectTransform rect = instantobj.GetComponent<RectTransform>();
                if (rect != null)
                {
                    rect.anchoredPosition3D = Vector3.zero;
                    // Only a rect anchored at the bottom-left corner has its sizeDelta reset to
                    // zero; other anchorings keep their authored size.
                    if (rect.anchorMin.x == 0 && rect.anchorMin.y == 0)
                    {
                        rect.sizeDelta = Vector2.zero;
                    }
                    rect.localScale = Vector3.one;
                }
                else
                {
                    // Objects without a RectTransform get zero local position and unit scale but
                    // keep their rotation.
                    instantobj.transform.localPosition = Vector3.zero;
                    instantobj.transform.localScale = Vector3.one;
                }
                script = instantobj.GetComponent<T>();
            }
            return script;
        }

        /// <summary>
        /// Shorthand for the full overload with zero rotation and unit scale.
        /// </summary>
        public GameObject LoadInstance(string FileName, Transform parent, Vector3 pos)
        {
            return LoadInstance(FileName, parent, pos, Vector3.zero, Vector3.one);
        }

        /// <summary>
        /// SetParent keeps the world position, so the local values set next are what decide
        /// placement.
        /// </summary>
        public GameObject LoadInstance(string FileName, Transform parent, Vector3 pos, Vector3 euler, Vector3 scale)
        {
            GameObject instantobj = LoadInstance(FileName);
            if (instantobj != null)
            {
                instantobj.transform.SetParent(parent);
                instantobj.transform.localPosition = pos;
                instantobj.transform.localEulerAngles = euler;
                instantobj.transform.localScale = scale;
            }
            return instantobj;
        }

        /// <summary>
        /// Parents the instance and resets its local position and rotation to zero and scale to
        /// one.
        /// </summary>
        public GameObject LoadInstance(string FileName, Transform parent)
        {
            GameObject instantobj = LoadInstance(FileName);
            if (instantobj != null)
            {
                instantobj.transform.SetParent(parent);
                instantobj.transform.localPosition = Vector3.zero;
                instantobj.transform.localEulerAngles = Vector3.zero;
                instantobj.transform.localScale = Vector3.one;
            }
            return instantobj;
        }

        /// <summary>
        /// Lookup order is pool, then asset cache, then a synchronous load that also fills the
        /// cache; null or empty names return null. The result is activated because pooled copies
        /// are stored inactive.
        /// </summary>
        public GameObject LoadInstance(string FileName)
		{
			GameObject instantobj = null;
			if (string.IsNullOrEmpty (FileName) == false) {
                //get from objectpool
                instantobj = LoadFromObjectPool (FileName);
				
                if (instantobj == null) {
                    //if not in pool ,get from assetcache
                    if (m_AssetCache.ContainsKey (FileName) == true) {
						instantobj = LoadFromAssetCache(m_AssetCache[FileName].Asset);
					} else {
                        //if not in cache ,load sync.
                        instantobj = LoadInstancesync (FileName);
					}
				}
			}
			
			if (instantobj != null) {
				instantobj.SetActive(true);
			}
			return instantobj;
		}


        /// <summary>
        /// Returns the cached asset cast with as, so a cached object of another type yields null
        /// rather than a fresh load; uncached names load synchronously and are cached.
        /// </summary>
        public T Load<T> (string FileName) where T : Object
        {
            T retobj = null;
            if (string.IsNullOrEmpty (FileName) == false) {
                if(m_AssetCache.ContainsKey(FileName))
                {
                    retobj = m_AssetCache[FileName].Asset as T;
                }else{
                    retobj = Loadsync<T>(FileName);
                }
            }
            return retobj;
        }
		#endregion

        /// <summary>
        /// Loads without adding to m_AssetCache; bundle entries keep their bundles in
        /// m_AssetbundleCache until DelAssetbundleCache, and unknown names are logged and return
        /// null.
        /// </summary>
        public T LoadScriptCacheData<T>(string FileName) where T : Object
        {
            T retobj = null;
            if (m_GameAssetInfos.ContainsKey(FileName) == true)
            {
                GameAssetInfo Info = m_GameAssetInfos[FileName];
                switch (Info.SaveFolder)
                {
                    case AssetSaveFolder.resources:
                        retobj = LoadsyncFromRes<T>(Info,false);
                        break;
                    case AssetSaveFolder.sandBox:
                    case AssetSaveFolder.streamingAssets:
                        retobj = LoadsyncFromBundle(Info, false, true) as T;
                        break;
                }
            }
            else
            {
                GameDebug.Log("the File doesn't in GameAssetInfos,FileName =" + FileName);
            }
            return retobj;
        }

        #region sycn
        /// <summary>
        /// Instantiates only when the loaded object is exactly a GameObject; copying the asset name
        /// drops Unity's "(Clone)" suffix so DeSpawn files the copy under the same pool key that
        /// LoadInstance looks up.
        /// </summary>
        GameObject LoadInstancesync (string FileName)
		{
			GameObject instantobj = null;
			if (m_GameAssetInfos.ContainsKey (FileName) == true) {
				Object retobj = null;
				GameAssetInfo Info = m_GameAssetInfos[FileName];
				switch(Info.SaveFolder)
				{
				case AssetSaveFolder.resources:
					retobj = LoadsyncFromRes<Object>(Info);
					break;
				case AssetSaveFolder.sandBox:
				case AssetSaveFolder.streamingAssets:
					retobj = LoadsyncFromBundle(Info);
					break;
				}

				if (retobj != null && retobj.GetType() == typeof(UnityEngine.GameObject)) {
					instantobj = Object.Instantiate (retobj) as GameObject;
                    instantobj.name = retobj.name;
				}
			} else {
				GameDebug.Log ("the File doesn't in GameAssetInfos,FileName =" + FileName);
			}
			return instantobj;
		}

		/// <summary>
		/// Bundle results are cast with as, so a wrong T returns null even though
		/// LoadsyncFromBundle has already cached the object.
		/// </summary>
		T Loadsync<T>(string FileName) where T:Object
		{
			T retobj = null;
			if (m_GameAssetInfos.ContainsKey (FileName) == true) {
				GameAssetInfo Info = m_GameAssetInfos[FileName];
				switch(Info.SaveFolder)
				{
				case AssetSaveFolder.resources:
					retobj = LoadsyncFromRes<T>(Info);
					break;
				case AssetSaveFolder.sandBox:
				case AssetSaveFolder.streamingAssets:
					retobj = LoadsyncFromBundle(Info) as T;
					break;
				}
			} else {
				GameDebug.Log ("the File doesn't in GameAssetInfos,FileName =" + FileName);
			}

			return retobj;
		}

		/// <summary>
		/// Loads by SavePath relative to a Resources folder; when caching, the object is added
		/// without raising its count.
		/// </summary>
		T LoadsyncFromRes<T>(GameAssetInfo info,bool cache=true) where T:Object
		{
			T retobj = null;
			retobj = Resources.Load<T> (info.SavePath);

			if (retobj != null && cache == true) {
				AddAsset(retobj);
				
			}	
			return retobj;
		}

		/// <summary>
		/// Dependencies not yet in m_DependenciesAsset are loaded and stay loaded there; with
		/// cachebundle set they also enter m_AssetbundleCache.
		/// </summary>
		Object LoadsyncFromBundle(GameAssetInfo info,bool cache=true,bool cachebundle=false)
		{
			Object retobj = null;
			for (int i=0; i<info.Dependencies.Count; i++) {
				if(m_DependenciesAsset.ContainsKey(info.Dependencies[i])==false)
				{
					AssetBundle bundle = LoadsyncAssetBundle(info.SaveFolder,info.Dependencies[i],cachebundle);
					if(bundle != null)
					{
						m_DependenciesAsset[info.Dependencies[i]] = bundle;
					}
				}
			}

			// sharedbundle marks a main bundle held by either table; such a bundle, or one loaded
			// with cachebundle, is not unloaded after LoadAsset, while a one-off bundle is
			// unloaded with Unload(false) so the extracted asset survives.
			bool sharedbundle = m_DependenciesAsset.ContainsKey(info.SavePath) || m_AssetbundleCache.ContainsKey(info.SavePath);
			AssetBundle retobj2 = m_DependenciesAsset.ContainsKey(info.SavePath) ? m_DependenciesAsset[info.SavePath] : LoadsyncAssetBundle (info.SaveFolder,info.SavePath,cachebundle);
			if(retobj2!=null)
			{
				retobj = retobj2.LoadAsset(info.FileName);
				if(cachebundle==false && sharedbundle==false)
					retobj2.Unload(false);
			}else{
                GameDebug.LogError("file load from bundle fail, filename:" + info.FileName);
            }
			if (retobj != null && cache == true) {
				AddAsset(retobj);
			}
			return retobj;
		}

		/// <summary>
		/// Returns the bundle from m_AssetbundleCache when present, else loads it from the folder's
		/// platform path and stores it only when cachebundle is set; a failed load is logged and
		/// returns null.
		/// </summary>
		AssetBundle LoadsyncAssetBundle(AssetSaveFolder foldertype,string path,bool cachebundle)
		{
			AssetBundle retobj2 = null;
			if(m_AssetbundleCache.ContainsKey(path)==true)
			{
				retobj2 = m_AssetbundleCache[path];
			}else{
				string bundlePath = GameUtility.PlatformAssetDataPath(foldertype,path);
				AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);
				if(bundle!=null)
				{
					retobj2 = bundle;
					if(cachebundle==true)
						m_AssetbundleCache[path] = bundle;
				}else{
                    GameDebug.LogError("LoadAssetBundle Error:"+bundlePath);
                }
			}
			return retobj2;
		}
		#endregion
		#region CacheAsset
		/// <summary>
		/// Instantiates a cached asset and gives the copy the asset's name so it pools under the
		/// same key.
		/// </summary>
		GameObject LoadFromAssetCache(Object obj)
		{
			GameObject instantobj = null;
			if (obj != null) {
				instantobj = Object.Instantiate (obj) as GameObject;
                instantobj.name = obj.name;
            }
			return instantobj;
		}

		/// <summary>
		/// Adds only the first object seen under a name; later calls with that name leave the entry
		/// and its Count unchanged, and AddCount raises Count only at that first insert.
		/// </summary>
		void AddAsset(Object obj,bool AddCount=false)
		{
			if (m_AssetCache.ContainsKey (obj.name) == false) {
				GameAsset ga = new GameAsset(obj);
				m_AssetCache[obj.name] = ga;
                if (AddCount == true)
                {
                    ga.Count++;
                }
			}
		}
        /// <summary>
        /// Only objects whose exact type is GameObject are pooled; other asset types are left
        /// alone.
        /// </summary>
        void AddCacheToObjectPool(Object obj,int count)
        {
            if (obj.GetType() == typeof(UnityEngine.GameObject))
            {
                StartCoroutine(AddObjectPool(obj, count));
            }
        }
        /// <summary>
        /// Creates count minus the copies already pooled under obj.name; the first copy stays
        /// active under this manager for one frame, then it and the remaining copies are pooled in
        /// that later frame.
        /// </summary>
        IEnumerator AddObjectPool(Object obj, int count)
        {
            count -= GetObjectInPoolCount(obj.name);
            if (count <= 0)
                yield break;

            for (int i = 0; i < count; i++)
            {
                GameObject instantobj = Object.Instantiate(obj as GameObject);
                instantobj.name = obj.name;
                instantobj.transform.SetParent(this.transform);
                instantobj.transform.position = Vector3.zero;
                if (i == 0)
                {
                    yield return 1;
                    DeSpawn(instantobj);
                }
                else
                {
                    DeSpawn(instantobj);
                }
            }
        }
        #endregion

        /// <summary>
        /// Raises Count by one for each listed name already in the asset cache; names not cached
        /// are skipped.
        /// </summary>
        public void CacheAsset(List<CacheData> nextCacheData)
        {
            for(int i = 0; i < nextCacheData.Count; i++ )
            {
                if (m_AssetCache.ContainsKey(nextCacheData[i].Cache))
                {
                    m_AssetCache[nextCacheData[i].Cache].Count += 1;
                }
            }
        }
        #region Clear
        /// <summary>
        /// Stops this manager's coroutines first so pending async loads cannot refill the pool or
        /// cache after they are cleared, and their callbacks then never run. Pooled copies are
        /// destroyed and cached assets dropped before UnloadUnusedAssets, while both bundle tables
        /// stay as they are.
        /// </summary>
        public void ClearAsset()
        {
            StopAllCoroutines();
            Singleton<GameUIManager>.Instance.ClearAllUI();
            Singleton<AvatarRenderManager>.Instance.ClearData();
            ClearAllObjectPool();
            m_AssetCache.Clear();
            SpriteUtility.Clear();
            Resources.UnloadUnusedAssets();

        }

        /// <summary>
        /// Lighter clear: pools and the asset cache stay, and since m_AssetCache still references
        /// its assets, UnloadUnusedAssets keeps them loaded.
        /// </summary>
        public void ClearNotNeedAsset()
        {
            Singleton<AvatarRenderManager>.Instance.ClearData();

            SpriteUtility.Clear();
            Resources.UnloadUnusedAssets();
        }
        #endregion

        #region objectpool
        /// <summary>
        /// Files the object under its current name, skipping one already queued; it is reparented
        /// under this manager, hidden, and given zero local position and rotation and unit scale.
        /// The Contains check walks the whole queue.
        /// </summary>
        public void DeSpawn(GameObject obj)
		{
			if (obj != null) {
				if(m_ObjectPool.ContainsKey(obj.name)==false)
				{
					m_ObjectPool.Add(obj.name, new Queue<GameObject>());
				}

				if(m_ObjectPool[obj.name].Contains(obj)==false)
				{
					obj.transform.SetParent (Singleton<AssetManager>.Instance.transform);
					obj.SetActive (false);
					obj.transform.localPosition=Vector3.zero;
					obj.transform.localEulerAngles=Vector3.zero;
					obj.transform.localScale=Vector3.one;
					m_ObjectPool[obj.name].Enqueue(obj);
				}
			}

		}

		/// <summary>
		/// Schedules DeSpawn after time seconds through UnityTimer; if the object is destroyed
		/// first, Unity's null comparison makes the later DeSpawn do nothing.
		/// </summary>
		public void DeSpawn(GameObject obj, float time)//dely to SetActive(false)
		{
			if (obj != null) {
				Singleton<UnityTimer>.Instance.StartTimer(Singleton<GameManager>.Instance,time, () =>
				{
					DeSpawn(obj);			
				});
			}
		}
		
		/// <summary>
		/// Adds a random extra delay up to maxOffset, e.g. time 2 and maxOffset 0.5 despawn
		/// somewhere between 2 and 2.5 seconds.
		/// </summary>
		public void DeSpawn(GameObject obj, float time, float maxOffset)
		{
			DeSpawn (obj, time + UnityEngine.Random.Range (0, maxOffset));
		}

		void ClearObjectPool()
		{
		}

		/// <summary>
		/// Destroys only pooled copies; instances handed out by LoadInstance are not tracked here
		/// and survive.
		/// </summary>
		void ClearAllObjectPool()
		{
			foreach (KeyValuePair<string, Queue<GameObject>> item in m_ObjectPool) {
				Queue<GameObject> template = item.Value;
				while(template.Count>0)
				{
					Object.Destroy(template.Dequeue());
				}
			}
			m_ObjectPool.Clear();
		}


		/// <summary>
		/// Destroys the pooled copies for each listed name and removes its key; names with no pool
		/// are ignored.
		/// </summary>
		public void ClearObjectsInPool(List<string> nameList)
		{
			for(int i=0;i<nameList.Count;i++)
			{
					string curKey = nameList[i];
					
					if(m_ObjectPool.ContainsKey(curKey))
					{
						Queue<GameObject> template = m_ObjectPool[curKey];
						while(template.Count>0)
						{
							Object.Destroy(template.Dequeue());
						}
						m_ObjectPool.Remove(curKey);
					}
			}
		}

		bool TryUnUseObjectInPool(GameObject obj)
		{
			bool RetVal = false;
			
			return RetVal;
		}
        #endregion

        /// <summary>
        /// Dequeues the oldest pooled copy, still inactive and parented under this manager;
        /// LoadInstance activates it.
        /// </summary>
        private GameObject LoadFromObjectPool(string filename)
		{
			GameObject obj = null;
			if (m_ObjectPool.ContainsKey (filename) == true) {
				Queue<GameObject> template = m_ObjectPool[filename];
				if(template.Count>0)
				{
					obj = template.Dequeue();
				}
			}

			return obj;
		}

        /// <summary>
        /// Names with no pool count as 0.
        /// </summary>
        private int GetObjectInPoolCount(string filename)
        {
            int RetVal = 0;
            if (m_ObjectPool.ContainsKey(filename))
            {
                RetVal = m_ObjectPool[filename].Count;
            }
            return RetVal;
        }

		/// <summary>
		/// True when any entry uses bundlename as SavePath, whatever its folder; dependencies are
		/// not checked.
		/// </summary>
		private bool IsAssetBundleExist(string bundlename)
		{
			bool Exist = false;
			Dictionary<string,GameAssetInfo>.Enumerator iter = m_GameAssetInfos.GetEnumerator();
			while (iter.MoveNext()) {
				if(iter.Current.Value.SavePath == bundlename)
				{
					Exist = true;
					break;
				}
			}
			return Exist;
		}
				
		/// <summary>
		/// For bundle-backed entries, unloads the cached bundle for the entry's SavePath with
		/// Unload(false) and forgets it; Resources entries and uncached bundles are untouched, and
		/// a copy held in m_DependenciesAsset stays loaded.
		/// </summary>
		public void DelAssetbundleCache(string FileName)
		{
            if (m_GameAssetInfos.ContainsKey(FileName))
            {
                GameAssetInfo Info = m_GameAssetInfos[FileName];
                switch (Info.SaveFolder)
                {
                    case AssetSaveFolder.sandBox:
                    case AssetSaveFolder.streamingAssets:
                        if (m_AssetbundleCache.ContainsKey(Info.SavePath))
                        {
                            m_AssetbundleCache[Info.SavePath].Unload(false);
                            m_AssetbundleCache.Remove(Info.SavePath);
                        }
                        break;
                }
            }
		}
	}
}
