using UnityEngine;
using PelviRio;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine.Networking;
using Garvibex.UI;

namespace Garvibex
{
	public class UpdateManager : Singleton<UpdateManager>
	{
		private UnityWebRequest m_CurrentDownLoadPro;

		private Callback<bool> m_callback;

		float Timer = 0f;

        bool m_NeedWaitDownLoad = false;

        bool m_StartTimer = false;

        float m_LastProgress = 0f;

        Dictionary<string,AssetbundleInfo> NetBundleInfos = new Dictionary<string, AssetbundleInfo>();

        private List<GameAssetInfo> m_NeedUpdateFile = new List<GameAssetInfo>();

		private List<AssetbundleInfo> m_NeedDownBundle = new List<AssetbundleInfo>();

        public float LastProgress
        {
            get { return m_LastProgress; }
        }

        bool m_IsStartUpdate = false;

        public bool IsStartUpdate
        {
            get { return m_IsStartUpdate; }
        }


        int m_TotalUpdateSize = 0;

        public int TotleUpdateSize
        {
            get { return m_TotalUpdateSize; }
        }

        int m_HadDownLoadSize = 0;

        public int HadDownLoadSize
        {
            get
            {
                float resultsize = 0;
                resultsize = m_HadDownLoadSize;
                if(m_CurrentDownLoadPro!=null)
                    resultsize += m_CurrentDownLoadPro.downloadedBytes * 0.001f;
                return (int)resultsize;
            }
        }

        private string GetUpdateUrl()
        {
            string updateServer = "https://update.example:443/";
            string pathtype = string.Empty;
            #if UNITY_EDITOR || DEVELOPMENT
            if (Application.platform == RuntimePlatform.Android)
                pathtype = "Android";
            else if (Application.platform == RuntimePlatform.OSXEditor)
                pathtype = "iOS";
            #elif UNITY_ANDROID
            pathtype = "Android";
            #elif UNITY_IOS
            pathtype = "iOS";
            #endif
            string updateUrl = string.Empty;
            updateUrl = string.Format("{0}assets/{1}/{2}/{3}", updateServer, BuildUtility.GetMajorVersion(), pathtype, Singleton<PlatFormManager>.Instance.GetUpdateChannel());
            return updateUrl;
        }

        void Update()
        {
            if(m_StartTimer && m_CurrentDownLoadPro!=null)
            {
				if(m_CurrentDownLoadPro.isDone || !string.IsNullOrEmpty(m_CurrentDownLoadPro.error))
                {
                    m_StartTimer = false;
                }
				else if(m_NeedWaitDownLoad)
                {
					float cur = m_CurrentDownLoadPro.downloadProgress;
                    if(m_LastProgress == cur)
                    {
                        Timer += Time.deltaTime;
                        if(Timer>m_TIMTOUT_TIME)
                        {
							m_CurrentDownLoadPro.Abort();
							m_CurrentDownLoadPro = null;
							m_StartTimer = false;
                            TimeOut();
                        }
                    }
                    else
                    {
                        Timer = 0f;
                        m_LastProgress = cur;
                    }
                }
                else
                {
                    Timer += Time.deltaTime;
                    if (Timer > m_TIMTOUT_TIME)
                    {
						m_CurrentDownLoadPro.Abort();
						m_CurrentDownLoadPro = null;
						m_StartTimer = false;
                        TimeOut();
                    }
                }
            }
        }

        float m_TIMTOUT_TIME = 5f;
        private void TimeOut()
        {
            GameDebug.Log("WWW TimeOut");
            StopAllCoroutines();
            CheckVersionError();
        }

		private void StartTimeOut(UnityWebRequest downloadpro,bool waitdown)
		{
			m_CurrentDownLoadPro = downloadpro;
            Timer = 0f;
            m_NeedWaitDownLoad = waitdown;
            m_StartTimer = true;
        }

        void CallBack(bool result)
        {
            if (m_callback != null)
            {
                var callback = m_callback;
                m_callback = null;
                callback(result);
            }
        }

        public void CheckUpdate(Callback<bool> callback)
        {
            m_callback = callback;
            if(Application.internetReachability!=NetworkReachability.NotReachable)
            {
 
                m_HadDownLoadAsset.Clear();
                StartCoroutine(CheckVersion());
            }
            else
            {
                CallBack(false);
            }
        }
        System.Collections.IEnumerator CheckVersion()
        {
			GameDebug.Log("Check Asset Update");

            string checkurl = GetUpdateUrl() + "GameAssetInfo.txt";
            var getversion = UnityWebRequest.Get(checkurl); 
			StartTimeOut(getversion, false);
			yield return getversion.Send();

            if (getversion.isDone && string.IsNullOrEmpty(getversion.error) && getversion.responseCode != 404)
            {
                string newVersion = getversion.downloadHandler.text;
                getversion.Abort();
                Dictionary<string, GameAssetInfo> infos = GameUtility.ReadGameAssetInfoText(newVersion);

                string checkAssetbundleurl = GetUpdateUrl() + "AssetbundleInfo.txt";
                var getassetbundleinfo = UnityWebRequest.Get(checkAssetbundleurl);
                StartTimeOut(getassetbundleinfo, false);
                yield return getassetbundleinfo.Send();
                if (getassetbundleinfo.isDone && string.IsNullOrEmpty(getassetbundleinfo.error) && getassetbundleinfo.responseCode != 404)
                {
                    string assetinfo = getassetbundleinfo.downloadHandler.text; ;
                    getassetbundleinfo.Abort();
                    NetBundleInfos = GameUtility.ReadAssetbundleInfoText(assetinfo);

                    CheckAssetInfo(infos);
                }
                else
                {
                    GameDebug.LogWarning("check version error:" + getassetbundleinfo.error);
                    CheckVersionError();
                }
            }
            else
            {
                GameDebug.LogWarning("check version error:" + getversion.error);
                CheckVersionError();
            }
        }

        private void CheckVersionError()
        {
            GameDebug.Log("Error");
            UpdateEnding();
        }
 
		void CheckAssetInfo(Dictionary<string, GameAssetInfo> infos)
		{
			Dictionary<string, GameAssetInfo> localAssetInfos = Singleton<AssetManager>.Instance.GameAssetInfos;

            foreach (KeyValuePair<string, GameAssetInfo> obj in infos) 
            {
                string key = obj.Key;
                if (localAssetInfos.ContainsKey(key))
                {
					if (obj.Value.FileVersion != localAssetInfos[key].FileVersion)
					{
						bool b = BuildUtility.CompareVersion(obj.Value.FileVersion, localAssetInfos[key].FileVersion);
						if (b)
						{
							List<AssetbundleInfo> needdown = CheckAssetbundleMD5(obj.Value);
							if (needdown.Count > 0)
							{
								AddNeedDownBundle(needdown);
								m_NeedUpdateFile.Add(obj.Value);
							}
						}
					}
                }
                else
                {
                    List<AssetbundleInfo> needdown = CheckAssetbundleMD5(obj.Value);
                    if (needdown.Count > 0)
                    {
                        AddNeedDownBundle(needdown);
                        m_NeedUpdateFile.Add(obj.Value);
                    }
                }
			}

			if (m_NeedDownBundle.Count > 0)
			{
                m_TotalUpdateSize = GetNeedDownLoadSize();
                string tips = "有新资源更新{0}MB, 是否更新?";
                LanguageType language = GameUtility.GetLanguageType();
                if(language == LanguageType.TC)
                {
                    tips = "有新資源更新{0}MB, 是否更新?";
                }
                else if(language == LanguageType.EN)
                {
                    tips = "there are new Assets update {0}MB, do you want to update?";
                }
                string size = string.Format(tips, MathUtility.ChangeSizeKbToMb(m_TotalUpdateSize));
                GameUIManager.Instance.OpenConBox(size, StartUpdate, UpdateEnding);
            }
			else
			{
				UpdateEnding();
			}

        }

		void AddNeedDownBundle(List<AssetbundleInfo> needdown)
		{
			for (int i=0;i<needdown.Count;++i)
			{
				if (!m_NeedDownBundle.Exists(x=>x.AssetbundleName == needdown[i].AssetbundleName))
				{
					m_NeedDownBundle.Add(needdown[i]);
				}
			}
		}

		List<AssetbundleInfo> CheckAssetbundleMD5(GameAssetInfo info)
		{
			List<AssetbundleInfo> needdown = new List<AssetbundleInfo>();
            Dictionary<string, AssetbundleInfo> localinfos = Singleton<AssetManager>.Instance.AssetbundleInfos;

			List<string> bundles = new List<string>();
            bundles.AddRange(info.Dependencies);
            bundles.Add(info.SavePath);
            for (int i = 0; i < bundles.Count;i++)
            {
                string name = bundles[i];
                if(NetBundleInfos.ContainsKey(name))
                {
					if (localinfos.ContainsKey(name))
					{
						if (localinfos[name].Md5 != NetBundleInfos[name].Md5)
						{
							needdown.Add(NetBundleInfos[name]);
						}
					}
                    else
                    {
                        needdown.Add(NetBundleInfos[name]);
                    }
                }
                else
                {
                    GameDebug.LogError("the Assetinfo's Assetbundle doesn't in AssetbundleInfo,Check!,Name:" + name);
                }

			}
			return needdown;
		}

		void UpdateEnding()
        {
            GameDebug.Log("UpdateEnd");

            m_IsStartUpdate = false;
			CallBack(false);
        }

		void StartUpdate()
		{
            GameDebug.Log("StartUpdate");

            GameUIManager.Instance.CloseConBox();

            m_IsStartUpdate = true;
			UpdateNewAsset();
		}

		int GetNeedDownLoadSize()
		{
			int allsize = 0;
			for(int i=0;i<m_NeedDownBundle.Count;i++)
			{
				allsize += m_NeedDownBundle[i].AssetSize;
            }
			return allsize;
		}


		void UpdateNewAsset()
		{
			if (m_NeedDownBundle.Count > 0)
			{
				StartCoroutine(UpdateNewAssetFromURL(m_NeedDownBundle[0]));
                m_NeedDownBundle.RemoveAt(0);
            }
            else
            {
                UpdateEnding();
            }
		}

        List<string> m_HadDownLoadAsset = new List<string>();
        System.Collections.IEnumerator UpdateNewAssetFromURL(AssetbundleInfo info)
        {
            if (!m_HadDownLoadAsset.Contains(info.AssetbundleName))
            {
                string downloadUrl = GetUpdateUrl() + info.AssetbundleName;
 
                GameDebug.Log("download Asset: " + info.AssetbundleName);
                var download = UnityWebRequest.Get(downloadUrl);
                StartTimeOut(download, true);
                yield return download.Send();
                if (download.isDone && string.IsNullOrEmpty(download.error) && download.responseCode != 404)
                {
                    byte[] wwwbytes = download.downloadHandler.data;
                    int length = wwwbytes.Length;
                    string md5 = GameUtility.getMD5(wwwbytes);
                    if (md5 == info.Md5)
                    {
                        SaveFile(info, wwwbytes, length);

						m_HadDownLoadSize += info.AssetSize;
                        DownLoadEnd(info);
                    }
                    else
                    {
                        GameDebug.LogError("MD5 Check Fail, AssetBundle:" + info.AssetbundleName);
                        UpdateNewAsset();
                    }
                }
                else
                {
                    GameDebug.LogError("AssetBundle DownLoad Error, AssetBundle:" + info.AssetbundleName);
                    UpdateNewAsset();
                }
            }
            else
            {
                DownLoadEnd(info);
            }
        }

        private void SaveFile(AssetbundleInfo Assetinfo, byte[] info, int lenght)
        {
            GameDebug.Log("start write file + fileName=" + Assetinfo.AssetbundleName);
            System.IO.Stream stream;
			var ff1 = new System.IO.FileInfo(GameUtility.PlatformPersistentDataPath(Assetinfo.AssetbundleName));
			if (ff1.Exists)
			{
                GameDebug.Log("delete old file");
				ff1.Delete();
			}
			stream = ff1.Create();
			stream.Write(info, 0, lenght);
			stream.Close();
            stream.Dispose();
            m_HadDownLoadAsset.Add(Assetinfo.AssetbundleName);
        }

		void DownLoadEnd(AssetbundleInfo info)
		{
			AssetManager.Instance.ChangeAssetbundleInfo(info);

			m_NeedDownBundle.Remove(info);

			List<GameAssetInfo> cacheinfo = new List<GameAssetInfo>();
			for (int index = 0; index < m_NeedUpdateFile.Count;index++)
			{
				List<AssetbundleInfo> needdown = CheckAssetbundleMD5(m_NeedUpdateFile[index]);
				if (needdown.Count == 0)
				{
					AssetManager.Instance.ChangeGameAssetInfo(m_NeedUpdateFile[index]);
					cacheinfo.Add(m_NeedUpdateFile[index]);
				}
			}

            cacheinfo.ForEach(s => 
            {
                m_NeedUpdateFile.Remove(s);
            });

            AssetManager.Instance.ReWriteResInfoFile();
            AssetManager.Instance.ReWriteAssetInfoFile();
            UpdateNewAsset();
        }
    }

}
