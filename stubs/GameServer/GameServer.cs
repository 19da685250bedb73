// Stand-in for the game's server: a small HTTP/1.1 server on the loopback address (a TcpListener, one request
// per connection) that hands each POST {base}{cmdId} to GameState and answers every GET with 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Garvibex.Server
{
    public class GameServer
    {
        private const int MaxHeaderBytes = 64 * 1024;

        // Replies keep non-ASCII names as UTF-8 and quotes as \" (the game's SimpleJson reads either).
        private static readonly JsonSerializerOptions ReplyOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly GameState m_State = new GameState();
        private readonly List<string> m_Received = new List<string>();
        private TcpListener m_Listener;
        private Thread m_AcceptThread;
        private volatile bool m_Running;

        // Where a line about each request goes (null: nowhere).
        public Action<string> Log;

        // The port it listens on, once started.
        public int Port { get; private set; }

        // The base URL of the commands: "http://127.0.0.1:PORT/".
        public string Url
        {
            get { return "http://127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture) + "/"; }
        }

        // Listens on 127.0.0.1:port (0 = a free port; Port tells which) and serves on a background thread.
        public void Start(int port)
        {
            if (m_Running)
            {
                throw new InvalidOperationException("The game server is already started.");
            }
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            m_Running = true;
            m_AcceptThread = new Thread(AcceptLoop);
            m_AcceptThread.IsBackground = true;
            m_AcceptThread.Name = "GameServer";
            m_AcceptThread.Start();
        }

        public void Stop()
        {
            if (!m_Running)
            {
                return;
            }
            m_Running = false;
            m_Listener.Stop();
            m_AcceptThread.Join(2000);
        }

        // Takes the operator's notices (the JSON of a notices file; see GameState.LoadNotices).
        public void LoadNotices(string json)
        {
            lock (m_State)
            {
                m_State.LoadNotices(json);
            }
        }

        // Marks an order (or a receipt / purchase token) paid: its checks then answer paid, with the product
        // that the game's uploadiap named for it.
        public void SetOrderPaid(string orderId)
        {
            SetOrderPaid(orderId, null);
        }

        // Same, naming the product it bought (used when no uploadiap named it).
        public void SetOrderPaid(string orderId, string productName)
        {
            lock (m_State)
            {
                m_State.SetOrderPaid(orderId, productName);
            }
        }

        // The ids of the commands received so far, in order.
        public List<string> GetReceivedCommands()
        {
            lock (m_State)
            {
                return new List<string>(m_Received);
            }
        }

        private void AcceptLoop()
        {
            while (m_Running)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 15000;
                    client.SendTimeout = 15000;
                    NetworkStream stream = client.GetStream();
                    HandleRequest(stream);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is InvalidDataException)
                {
                    WriteLog("connection dropped: " + e.Message);
                }
            }
        }

        private void HandleRequest(NetworkStream stream)
        {
            MemoryStream buffered = new MemoryStream();
            int headerEnd = ReadHeaders(stream, buffered);
            byte[] raw = buffered.ToArray();
            string head = Encoding.ASCII.GetString(raw, 0, headerEnd);
            string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] requestLine = lines[0].Split(' ');
            if (requestLine.Length < 3)
            {
                WriteResponse(stream, 400, "Bad Request", "text/plain", "bad request line");
                return;
            }
            string method = requestLine[0];
            string path = requestLine[1];
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                {
                    headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }
            }

            if (method != "POST")
            {
                WriteLog(method + " " + path + " -> 404");
                WriteResponse(stream, 404, "Not Found", "text/plain", "not found");
                return;
            }

            string expect;
            if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(cont, 0, cont.Length);
            }

            byte[] leftover = new byte[raw.Length - headerEnd - 4];
            Array.Copy(raw, headerEnd + 4, leftover, 0, leftover.Length);
            byte[] body = ReadBody(stream, headers, leftover);

            string cmdId = CommandId(path);
            JsonObject request = null;
            try
            {
                request = JsonNode.Parse(body.Length == 0 ? "null" : Encoding.UTF8.GetString(body)) as JsonObject;
            }
            catch (JsonException)
            {
                request = null;
            }
            if (request == null)
            {
                WriteLog("POST " + path + " -> 400 (body is not a JSON object)");
                WriteResponse(stream, 400, "Bad Request", "text/plain", "the body is not a JSON object");
                return;
            }

            JsonObject reply;
            lock (m_State)
            {
                m_Received.Add(cmdId);
                reply = m_State.Handle(cmdId, request);
            }
            string text = reply.ToJsonString(ReplyOptions);
            WriteLog("POST " + path + " " + request.ToJsonString(ReplyOptions) + " -> " + text);
            WriteResponse(stream, 200, "OK", "application/json; charset=utf-8", text);
        }

        // The last segment of the path, without the query: POST /trysyncuserdata -> "trysyncuserdata".
        private static string CommandId(string path)
        {
            int query = path.IndexOf('?');
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            path = path.TrimEnd('/');
            int slash = path.LastIndexOf('/');
            return Uri.UnescapeDataString(slash >= 0 ? path.Substring(slash + 1) : path);
        }

        // Reads until the blank line after the headers; returns the index of "\r\n\r\n" in what was read.
        private static int ReadHeaders(NetworkStream stream, MemoryStream buffered)
        {
            byte[] chunk = new byte[4096];
            while (true)
            {
                int read = stream.Read(chunk, 0, chunk.Length);
                if (read <= 0)
                {
                    throw new InvalidDataException("the connection closed before the headers ended");
                }
                buffered.Write(chunk, 0, read);
                byte[] data = buffered.GetBuffer();
                int length = (int)buffered.Length;
                for (int i = Math.Max(0, length - read - 3); i + 3 < length; i++)
                {
                    if (data[i] == '\r' && data[i + 1] == '\n' && data[i + 2] == '\r' && data[i + 3] == '\n')
                    {
                        return i;
                    }
                }
                if (length > MaxHeaderBytes)
                {
                    throw new InvalidDataException("the headers are too long");
                }
            }
        }

        private static byte[] ReadBody(NetworkStream stream, Dictionary<string, string> headers, byte[] leftover)
        {
            string value;
            if (headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return ReadChunked(new PrefixedReader(leftover, stream));
            }
            int length = 0;
            if (headers.TryGetValue("Content-Length", out value))
            {
                length = int.Parse(value, CultureInfo.InvariantCulture);
            }
            byte[] body = new byte[length];
            int have = Math.Min(length, leftover.Length);
            Array.Copy(leftover, body, have);
            while (have < length)
            {
                int read = stream.Read(body, have, length - have);
                if (read <= 0)
                {
                    throw new InvalidDataException("the connection closed before the body ended");
                }
                have += read;
            }
            return body;
        }

        private static byte[] ReadChunked(PrefixedReader reader)
        {
            MemoryStream body = new MemoryStream();
            while (true)
            {
                string sizeLine = reader.ReadLine();
                int semicolon = sizeLine.IndexOf(';');
                if (semicolon >= 0)
                {
                    sizeLine = sizeLine.Substring(0, semicolon);
                }
                int size = int.Parse(sizeLine.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (size == 0)
                {
                    while (reader.ReadLine().Length > 0)
                    {
                    }
                    return body.ToArray();
                }
                for (int i = 0; i < size; i++)
                {
                    body.WriteByte(reader.ReadByte());
                }
                reader.ReadLine();
            }
        }

        private static void WriteResponse(NetworkStream stream, int status, string reason, string contentType, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            string head = "HTTP/1.1 " + status.ToString(CultureInfo.InvariantCulture) + " " + reason + "\r\n"
                + "Content-Type: " + contentType + "\r\n"
                + "Content-Length: " + body.Length.ToString(CultureInfo.InvariantCulture) + "\r\n"
                + "Connection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        private void WriteLog(string line)
        {
            Action<string> log = Log;
            if (log != null)
            {
                log(line);
            }
        }

        // Reads the bytes already buffered after the headers first, then the stream.
        private sealed class PrefixedReader
        {
            private readonly byte[] m_Prefix;
            private readonly Stream m_Stream;
            private int m_Position;

            public PrefixedReader(byte[] prefix, Stream stream)
            {
                m_Prefix = prefix;
                m_Stream = stream;
            }

            public byte ReadByte()
            {
                if (m_Position < m_Prefix.Length)
                {
                    return m_Prefix[m_Position++];
                }
                int value = m_Stream.ReadByte();
                if (value < 0)
                {
                    throw new InvalidDataException("the connection closed inside a chunk");
                }
                return (byte)value;
            }

            public string ReadLine()
            {
                StringBuilder line = new StringBuilder();
                while (true)
                {
                    byte b = ReadByte();
                    if (b == '\n')
                    {
                        return line.ToString().TrimEnd('\r');
                    }
                    line.Append((char)b);
                }
            }
        }
    }
}
