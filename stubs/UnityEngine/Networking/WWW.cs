// Stand-in for the Unity engine: UnityEngine.WWW, a web (or file://) request performed at once when it is made.
// Real HTTP through WebTransport; a coroutine that yields it goes on at once, since it is already done.
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly string m_Url;
        private readonly WebResult m_Result;
        private AssetBundle m_AssetBundle;

        // GET.
        public WWW(string url)
        {
            m_Url = url;
            m_Result = WebTransport.Send(url, "GET", null, null);
        }

        // POST of the bytes, as application/x-www-form-urlencoded.
        public WWW(string url, byte[] postData)
            : this(url, postData, null)
        {
        }

        // POST of the bytes with these headers (a Content-Type among them replaces the default).
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            m_Result = WebTransport.Send(url, postData is null ? "GET" : "POST", postData, headers);
        }

        public override bool keepWaiting
        {
            get
            {
                return !isDone;
            }
        }

        public bool isDone
        {
            get
            {
                // Always true, so keepWaiting is always false. Unity's WWW reports false here
                // until the download has finished.
                return true;
            }
        }

        public float progress
        {
            get
            {
                return 1f;
            }
        }

        // Null when the request succeeded.
        public string error
        {
            get
            {
                return m_Result.Error;
            }
        }

        public byte[] bytes
        {
            get
            {
                return m_Result.Data;
            }
        }

        public string text
        {
            get
            {
                return WebText.Decode(m_Result.Data);
            }
        }

        // The asset bundle in the file that a file:// URL names (the only kind the game loads this way), or null.
        public AssetBundle assetBundle
        {
            get
            {
                System.Uri uri;
                if (m_AssetBundle is null && m_Result.Error is null
                    && System.Uri.TryCreate(m_Url, System.UriKind.Absolute, out uri) && uri.IsFile)
                {
                    m_AssetBundle = AssetBundle.LoadFromFile(uri.LocalPath);
                }
                return m_AssetBundle;
            }
        }
    }
}
