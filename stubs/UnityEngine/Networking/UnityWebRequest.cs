// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest, real HTTP through WebTransport.
// Send() performs the request at once; the operation it returns is already done.
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly string m_Url;
        private readonly string m_Method;
        private readonly DownloadHandler m_DownloadHandler = new DownloadHandler();
        private bool m_Sent;
        private bool m_IsDone;
        private string m_Error;
        private long m_ResponseCode;

        private UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public bool isDone
        {
            get
            {
                return m_IsDone;
            }
        }

        // Null when the request succeeded; a message on a connection failure, a timeout, an abort or a non-2xx status.
        public string error
        {
            get
            {
                return m_Error;
            }
        }

        public long responseCode
        {
            get
            {
                return m_ResponseCode;
            }
        }

        public DownloadHandler downloadHandler
        {
            get
            {
                return m_DownloadHandler;
            }
        }

        public float downloadProgress
        {
            get
            {
                return m_IsDone ? 1f : 0f;
            }
        }

        public ulong downloadedBytes
        {
            get
            {
                return (ulong)m_DownloadHandler.data.Length;
            }
        }

        public UnityWebRequestAsyncOperation Send()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation(this);
            // A second call sends nothing and returns a new, already finished operation that
            // carries the first result. Unity throws InvalidOperationException when a request is
            // sent again.
            if (!m_Sent)
            {
                m_Sent = true;
                WebResult result = WebTransport.Send(m_Url, m_Method, null, null);
                m_ResponseCode = result.ResponseCode;
                m_Error = result.Error;
                m_DownloadHandler.m_Data = result.Data;
                m_IsDone = true;
            }
            operation.SetDone();
            return operation;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return Send();
        }

        // Stops a request still running; one already done keeps its result.
        public void Abort()
        {
            if (!m_IsDone)
            {
                m_IsDone = true;
                m_Error = "Request aborted";
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest m_WebRequest;

        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            m_WebRequest = webRequest;
        }

        public UnityWebRequest webRequest
        {
            get
            {
                return m_WebRequest;
            }
        }
    }

    public class DownloadHandler
    {
        internal byte[] m_Data = new byte[0];

        internal DownloadHandler()
        {
        }

        public byte[] data
        {
            get
            {
                return m_Data;
            }
        }

        // The body as UTF-8 text, without a byte order mark.
        public string text
        {
            get
            {
                return WebText.Decode(m_Data);
            }
        }
    }

    internal static class WebText
    {
        public static string Decode(byte[] data)
        {
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            }
            return Encoding.UTF8.GetString(data);
        }
    }
}
