// Stand-in for the Unity engine: the HTTP transport behind WWW and UnityWebRequest (Unity keeps it inside the player).
// Requests are sent at once and synchronously, so their results are there when the request starts.
// A host listed in EngineHost.HostMap is sent to the address it maps to instead (path and query are kept).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    internal sealed class WebResult
    {
        public long ResponseCode;
        public byte[] Data = new byte[0];
        public string Error;
    }

    internal static class WebTransport
    {
        private static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            // Every request sent through here gives up after ten seconds and reports "Request
            // timeout". In Unity, UnityWebRequest.timeout defaults to 0, which sets no limit.
            Timeout = TimeSpan.FromSeconds(10)
        };

        public static WebResult Send(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            WebResult result = new WebResult();
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                result.Error = "Malformed URL";
                return result;
            }
            if (uri.IsFile)
            {
                return ReadFile(uri);
            }
            uri = MapHost(uri);
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    string contentType = "application/x-www-form-urlencoded";
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            {
                                contentType = header.Value;
                            }
                            else
                            {
                                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                        }
                    }
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (HttpResponseMessage response = s_Client.Send(request))
                    {
                        result.ResponseCode = (long)response.StatusCode;
                        using (MemoryStream buffer = new MemoryStream())
                        {
                            response.Content.ReadAsStream().CopyTo(buffer);
                            result.Data = buffer.ToArray();
                        }
                        if (!response.IsSuccessStatusCode)
                        {
                            result.Error = "HTTP/1.1 " + result.ResponseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is TimeoutException)
            {
                result.ResponseCode = 0;
                result.Data = new byte[0];
                result.Error = "Request timeout";
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException)
            {
                result.ResponseCode = 0;
                result.Data = new byte[0];
                result.Error = "Cannot connect to destination host";
            }
            return result;
        }

        // The URL with its host replaced by the one EngineHost.HostMap gives for "host:port" or "host", if any.
        private static Uri MapHost(Uri uri)
        {
            string target;
            if (!EngineHost.HostMap.TryGetValue(uri.Host + ":" + uri.Port, out target)
                && !EngineHost.HostMap.TryGetValue(uri.Host, out target))
            {
                return uri;
            }
            return new Uri("http://" + target + uri.PathAndQuery);
        }

        private static WebResult ReadFile(Uri uri)
        {
            WebResult result = new WebResult();
            try
            {
                result.Data = File.ReadAllBytes(uri.LocalPath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                result.Error = "Cannot read file: " + uri.LocalPath;
            }
            return result;
        }
    }
}
