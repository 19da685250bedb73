// Wire format of the game's network commands (HTTP + JSON; every command is sent as JSON, whatever its SendType).
//
// Request:  POST {server URL}{cmd.Id}
//           server URL by cmd.Server: Game = the url given to Init ("https://game-release.example:443/"),
//           Pay and BI = the urls given to SetServerURL ("https://pay-release.example:443/", "http://log.example:8066/"),
//           Rank (or any type without a url) = the Game url.
//           e.g. POST https://game-release.example:443/trysyncuserdata, POST http://log.example:8066/welrozo_register
//           Header Content-Type: application/json; body = UTF-8 JSON object written by ArchiveO from cmd.Serialize:
//           {"id": cmd.Id, <the keys the cmd writes when IsSending(), with their values>}
//           (ints as JSON integers, strings as strings or null, List<...> as arrays, ISerializable as objects).
// Reply:    HTTP 2xx with a JSON object: {"code": <CmdCode as integer>, <the keys the cmd reads when IsReceiving()>}
//           code 3 (RespondSuccess) = done; 4 (RespondError) = the server refused it; the handlers treat any code
//           other than 3 as a failure. Absent reply keys keep their value (see below). ArchiveI reads a number from
//           a JSON number or a numeric string, and a string from a string, number or boolean.
// Handler:  the handler registered for cmd.Id gets Execute(JsonObject) with the request's body object overlaid
//           by the reply's keys (reply wins), so reply keys the server does not send fall back to the request's value
//           of the same key (e.g. UploadAllUserDataCmd's "ShowResult", FetchUserDataCmd's "DeviceID").
// Failures: the handler gets the request's body object with "code" set to
//           1 (TimeOut)      - the server could not be reached (no connection, DNS error, connection refused,
//                              transport timeout) or gave no answer within 15 s;
//           2 (RequestError) - the server answered with a non-2xx HTTP status, or the body is not a JSON object,
//                              or the object has no integer "code".
//           A command with no URL for its server type gets code 2 as well.
// Order:    Send queues the command; Update (each frame, after Init) sends every queued command in Send order and
//           hands each reply to its handler as soon as it is there. A second Send of an id that is still queued or
//           waiting for its reply is dropped unless the cmd has CanSendMulti.
// Images:   GetUrlImage does a plain GET of the url and calls back (bytes, url) from Update when the answer is a
//           2xx with a non-empty body; on failure nothing is called back (a warning is logged).
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJson;
using UnityEngine;

namespace PelviRio
{
    public class NetworkManager
    {
        /// <summary>
        /// The timeout is measured in real time from the start of the request, so the game's time
        /// scale does not stretch it.
        /// </summary>
        private const float TimeOutSeconds = 15f;

        /// <summary>
        /// Body is fixed at Send time; Www and StartTime are set only when StartRequest sends it.
        /// </summary>
        private class Request
        {
            public ProtocolMessage Message;
            public JsonObject Body;
            public WWW Www;
            public float StartTime;
        }

        private class ImageRequest
        {
            public string Url;
            public Callback<byte[], string> CallBack;
            public WWW Www;
        }

        private static NetworkManager s_Instance;

        /// <summary>
        /// Keyed by server type; the Game url serves any type without one.
        /// </summary>
        private readonly Dictionary<ServerType, string> m_ServerURLs = new Dictionary<ServerType, string>();
        private readonly List<Request> m_Queued = new List<Request>();
        private readonly List<Request> m_Sending = new List<Request>();
        private readonly List<ImageRequest> m_Images = new List<ImageRequest>();
        private HandlerFactoryBase m_HandlerFactory;
        private bool m_InitOk;

        public static NetworkManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new NetworkManager();
                }
                return s_Instance;
            }
        }

        public bool InitOk
        {
            get { return m_InitOk; }
        }

        // The host (GameManager) is not kept: the requests are polled from Update, which it calls each frame.
        public void Init(string url, HandlerFactoryBase handlerFactory, MonoBehaviour host)
        {
            // Calling Init again replaces the Game url and the handler factory.
            m_ServerURLs[ServerType.Game] = url;
            m_HandlerFactory = handlerFactory;
            m_InitOk = true;
            GameDebug.Log("NetworkManager init: " + url);
        }

        public void SetServerURL(ServerType type, string url)
        {
            m_ServerURLs[type] = url;
        }

        public void Send(ProtocolMessage message)
        {
            if (message == null)
            {
                return;
            }
            // An id that is still queued or awaiting its reply blocks a second Send; a finished or
            // failed one no longer does.
            if (!message.CanSendMulti && IsSending(message.GetId()))
            {
                GameDebug.LogWarning("NetworkManager: " + message.GetId() + " is already being sent, dropped");
                return;
            }
            Request request = new Request();
            request.Message = message;
            // The body is serialized now, so changes to the message after Send are not sent.
            ArchiveO ar = new ArchiveO();
            ar.DoSomething(message);
            request.Body = ar.Json;
            // A command sent before Init stays queued until the first Update after Init.
            m_Queued.Add(request);
        }

        /// <summary>
        /// Images start at once, with no queue, duplicate check or timeout, even before Init.
        /// </summary>
        public void GetUrlImage(string url, Callback<byte[], string> callBack)
        {
            ImageRequest request = new ImageRequest();
            request.Url = url;
            request.CallBack = callBack;
            request.Www = new WWW(url);
            m_Images.Add(request);
        }

        public void Update()
        {
            UpdateImages();
            if (!m_InitOk)
            {
                return;
            }

            // Handlers run inside this loop can Send again. Copying and clearing first keeps those
            // for the next frame instead of changing the list being iterated.
            List<Request> queued = new List<Request>(m_Queued);
            m_Queued.Clear();
            foreach (Request request in queued)
            {
                StartRequest(request);
            }

            // A copy, because finished requests are removed while iterating.
            List<Request> sending = new List<Request>(m_Sending);
            foreach (Request request in sending)
            {
                // Completion is checked before the timeout, so a reply that arrived late but
                // before this frame is still handled.
                if (request.Www.isDone)
                {
                    m_Sending.Remove(request);
                    FinishRequest(request);
                }
                else if (Time.realtimeSinceStartup - request.StartTime > TimeOutSeconds)
                {
                    m_Sending.Remove(request);
                    GameDebug.LogWarning("NetworkManager: " + request.Message.GetId() + " timed out");
                    Dispatch(request, Failure(request, CmdCode.TimeOut));
                }
            }
        }

        private bool IsSending(string id)
        {
            foreach (Request request in m_Queued)
            {
                if (request.Message.GetId() == id)
                {
                    return true;
                }
            }
            foreach (Request request in m_Sending)
            {
                if (request.Message.GetId() == id)
                {
                    return true;
                }
            }
            return false;
        }

        private void StartRequest(Request request)
        {
            string baseUrl;
            if (!m_ServerURLs.TryGetValue(request.Message.Server, out baseUrl))
            {
                m_ServerURLs.TryGetValue(ServerType.Game, out baseUrl);
            }
            if (string.IsNullOrEmpty(baseUrl))
            {
                GameDebug.LogError("NetworkManager: no url for server " + request.Message.Server);
                Dispatch(request, Failure(request, CmdCode.RequestError));
                return;
            }
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";
            byte[] body = Encoding.UTF8.GetBytes(request.Body.ToString());
            request.StartTime = Time.realtimeSinceStartup;
            // The id is appended directly, so each base url must end with '/'.
            request.Www = new WWW(baseUrl + request.Message.GetId(), body, headers);
            m_Sending.Add(request);
        }

        private void FinishRequest(Request request)
        {
            WWW www = request.Www;
            string id = request.Message.GetId();
            // Every transport or HTTP error ends here; IsHttpStatusError splits them into
            // RequestError and TimeOut.
            if (!string.IsNullOrEmpty(www.error))
            {
                GameDebug.LogWarning("NetworkManager: " + id + " failed: " + www.error);
                CmdCode failure = IsHttpStatusError(www.error) ? CmdCode.RequestError : CmdCode.TimeOut;
                Dispatch(request, Failure(request, failure));
                return;
            }

            JsonObject reply = null;
            try
            {
                // A reply that is valid JSON but not an object also ends up as null here.
                reply = SimpleJson.SimpleJson.DeserializeObject(www.text) as JsonObject;
            }
            catch (Exception e)
            {
                GameDebug.LogWarning("NetworkManager: " + id + " reply is not JSON: " + e.Message);
            }
            object replyCode = null;
            if (reply != null)
            {
                reply.TryGetValue("code", out replyCode);
            }
            // Only an integral JSON number counts, since SimpleJson parses those as long; a code
            // of 3.0 or "3" gives RequestError.
            if (!(replyCode is long))
            {
                GameDebug.LogWarning("NetworkManager: " + id + " bad reply: " + www.text);
                Dispatch(request, Failure(request, CmdCode.RequestError));
                return;
            }

            // Request keys go in first, then reply keys, so the reply wins on a clash. The copy is
            // shallow: nested objects and arrays are shared with the request body.
            JsonObject param = new JsonObject();
            foreach (KeyValuePair<string, object> pair in request.Body)
            {
                param[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, object> pair in reply)
            {
                param[pair.Key] = pair.Value;
            }
            Dispatch(request, param);
        }

        // The request's own body with "code" set to the failure.
        private static JsonObject Failure(Request request, CmdCode code)
        {
            JsonObject param = new JsonObject();
            foreach (KeyValuePair<string, object> pair in request.Body)
            {
                param[pair.Key] = pair.Value;
            }
            // Stored as long so that Dispatch reads it like a server code.
            param["code"] = (long)code;
            return param;
        }

        private void Dispatch(Request request, JsonObject param)
        {
            string id = request.Message.GetId();
            object code;
            if (param.TryGetValue("code", out code) && code is long)
            {
                // message.code is set before the handler runs; a param without an integral code
                // leaves it as it was.
                request.Message.code = (CmdCode)(long)code;
            }
            INetworkHandlerBase handler = m_HandlerFactory == null ? null : m_HandlerFactory.GetHandler(id);
            if (handler == null)
            {
                // Without a handler the reply is dropped after the error log.
                GameDebug.LogError("NetworkManager: no handler for " + id);
                return;
            }
            // A throwing handler is only logged, so the remaining requests of this Update still
            // get their replies.
            try
            {
                handler.Execute(param);
            }
            catch (Exception e)
            {
                GameDebug.LogError("NetworkManager: handler of " + id + " threw " + e);
            }
        }

        // An error text that reports an HTTP status ("HTTP/1.1 500 Internal Server Error" or "500 ...")
        // means the server was reached; any other (no connection, timeout) means it was not.
        private static bool IsHttpStatusError(string error)
        {
            // error[0] cannot fail because FinishRequest only passes a non-empty text. E.g. "404
            // Not Found" gives RequestError; "Cannot resolve destination host" gives TimeOut.
            return error.StartsWith("HTTP/", StringComparison.Ordinal) || char.IsDigit(error[0]);
        }

        private void UpdateImages()
        {
            List<ImageRequest> images = new List<ImageRequest>(m_Images);
            foreach (ImageRequest request in images)
            {
                if (!request.Www.isDone)
                {
                    continue;
                }
                // A finished image is removed whether or not it succeeded, so its callback runs at
                // most once.
                m_Images.Remove(request);
                byte[] bytes = request.Www.bytes;
                if (!string.IsNullOrEmpty(request.Www.error) || bytes == null || bytes.Length == 0)
                {
                    GameDebug.LogWarning("NetworkManager: image " + request.Url + " failed: " + request.Www.error);
                    continue;
                }
                // A null callback is allowed; the bytes are then dropped.
                if (request.CallBack != null)
                {
                    request.CallBack(bytes, request.Url);
                }
            }
        }
    }
}
