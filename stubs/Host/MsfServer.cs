// Stand-in for the TV's multi-screen (MSF) server: the daemon on the TV that apps reach through
// the SmartView library (part 043) and that the phones on the network join. It answers the
// service description (HTTP GET /api/v2/) and takes the apps' channel web sockets
// (/api/v2/channels/<channel id>). The phone is another machine: the launcher plays its part.
//
// The server listens on 127.0.0.1, on the port of the setting msf.port (default: a free port), and
// puts its address in the setting memory/msf/local_uri (http://127.0.0.1:<port>/api/v2/), where
// the SmartView library looks for this TV's server; a run whose settings already name that
// address gets no stand-in.
//
// A channel that connects is told it is connected with the app as its only (host) client. The
// phone's side, from the launcher (`message msf ...`; JSON is written with single quotes):
//   message msf connect=<phone id>          a phone joins every channel (ms.channel.clientConnect)
//   message msf disconnect=<phone id>       it leaves (ms.channel.clientDisconnect)
//   message msf event=<event> data=<text> [from=<phone id>] [channel=<channel id>]
//                                           the phone sends data (as a string) on that event, to
//                                           every channel (or the one named); from defaults to the
//                                           phone that joined last
// What the app sends to the phones prints as `msf: <channel id> <event> to=<target> <data>`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StubHost
{
    public static class MsfServer
    {
        /// <summary>The setting where the SmartView library finds this TV's server.</summary>
        public const string LocalUriSetting = "memory/msf/local_uri";

        const string PortName = "msf";
        const string WebSocketGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

        class ChannelSocket
        {
            public string ChannelId;
            public string HostId;
            public WebSocket Socket;
            public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
        }

        static readonly List<ChannelSocket> channels = new List<ChannelSocket>();
        static TcpListener listener;
        static string lastPhone = "phone";

        /// <summary>Starts the server, unless the run's settings name the server's address already.</summary>
        public static void Start()
        {
            if (listener != null || Host.Setting(LocalUriSetting) != null)
            {
                return;
            }
            int port = int.TryParse(Host.Setting("msf.port"), out int p) ? p : 0;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            lock (Host.Settings)
            {
                Host.Settings[LocalUriSetting] = "http://127.0.0.1:" + port + "/api/v2/";
            }
            var thread = new Thread(AcceptLoop) { IsBackground = true, Name = "msf-server" };
            thread.Start();
        }

        static void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Task.Run(() => Serve(client));
            }
        }

        static async Task Serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var head = ReadHead(stream);
                if (head == null)
                {
                    client.Dispose();
                    return;
                }
                string[] requestLine = head[0].Split(' ');
                string path = requestLine.Length > 1 ? requestLine[1].Split('?')[0] : "/";
                var headers = head.Skip(1).Where(l => l.Contains(':'))
                    .ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim().ToLowerInvariant(), l => l.Substring(l.IndexOf(':') + 1).Trim());
                if (path.StartsWith("/api/v2/channels/") && headers.TryGetValue("sec-websocket-key", out string key))
                {
                    string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + WebSocketGuid)));
                    Write(stream, "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                    var socket = WebSocket.CreateFromStream(stream, true, null, TimeSpan.FromSeconds(30));
                    await RunChannel(Uri.UnescapeDataString(path.Substring("/api/v2/channels/".Length)), socket);
                }
                else
                {
                    string uri = Host.Setting(LocalUriSetting);
                    string body = JsonSerializer.Serialize(new Dictionary<string, object>
                    {
                        ["id"] = "uuid:tv-stand-in",
                        ["name"] = "TV",
                        ["version"] = "2.0",
                        ["type"] = "TV",
                        ["uri"] = uri,
                    });
                    Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
                }
                client.Dispose();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("msf-server: " + e.Message);
                client.Dispose();
            }
        }

        /// <summary>The request line and header lines, up to the empty line; null when the peer closes first.</summary>
        static List<string> ReadHead(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                bytes.Add((byte)b);
                int n = bytes.Count;
                if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
                {
                    return Encoding.ASCII.GetString(bytes.ToArray()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries).ToList();
                }
            }
            return null;
        }

        static void Write(Stream stream, string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        static async Task RunChannel(string channelId, WebSocket socket)
        {
            var channel = new ChannelSocket { ChannelId = channelId, HostId = Guid.NewGuid().ToString(), Socket = socket };
            lock (channels)
            {
                channels.Add(channel);
            }
            var host = new JsonObject { ["id"] = channel.HostId, ["isHost"] = true, ["connectTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["attributes"] = new JsonObject() };
            await Send(channel, new JsonObject
            {
                ["event"] = "ms.channel.connect",
                ["data"] = new JsonObject { ["id"] = channel.HostId, ["clients"] = new JsonArray(host) },
            });

            var buffer = new byte[8192];
            var text = new MemoryStream();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        break;
                    }
                    text.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        FromApp(channel, Encoding.UTF8.GetString(text.ToArray()));
                        text.SetLength(0);
                    }
                }
            }
            catch (Exception e) when (e is WebSocketException || e is IOException || e is OperationCanceledException)
            {
            }
            lock (channels)
            {
                channels.Remove(channel);
            }
        }

        /// <summary>What the app publishes goes to the phones: printed, one line a message.</summary>
        static void FromApp(ChannelSocket channel, string text)
        {
            try
            {
                var message = JsonNode.Parse(text);
                var parameters = message?["params"];
                if (parameters == null)
                {
                    Host.Print("msf", channel.ChannelId + " " + message?.ToJsonString());
                    return;
                }
                var data = parameters["data"];
                string dataText = data == null ? "" : data.GetValueKind() == JsonValueKind.String ? data.GetValue<string>() : data.ToJsonString();
                string to = parameters["to"] == null ? "" : parameters["to"].GetValueKind() == JsonValueKind.String ? parameters["to"].GetValue<string>() : parameters["to"].ToJsonString();
                Host.Print("msf", channel.ChannelId + " " + parameters["event"] + " to=" + to + " " + dataText);
            }
            catch (JsonException)
            {
                Host.Print("msf", channel.ChannelId + " " + text.Replace('\n', ' '));
            }
        }

        static async Task Send(ChannelSocket channel, JsonNode message)
        {
            var data = Encoding.UTF8.GetBytes(message.ToJsonString());
            await channel.SendLock.WaitAsync();
            try
            {
                if (channel.Socket.State == WebSocketState.Open)
                {
                    await channel.Socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None);
                }
            }
            finally
            {
                channel.SendLock.Release();
            }
        }

        /// <summary>A launcher `message msf ...`: the phone joins, leaves or sends; false for any other port.</summary>
        public static bool Deliver(string portName, List<KeyValuePair<string, string>> pairs)
        {
            if (portName != PortName)
            {
                return false;
            }
            var values = pairs.GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            List<ChannelSocket> targets;
            lock (channels)
            {
                targets = channels.Where(c => !values.TryGetValue("channel", out string id) || c.ChannelId == id).ToList();
            }
            if (targets.Count == 0)
            {
                Console.Error.WriteLine("msf-server: no app channel is connected");
            }
            JsonNode message = null;
            if (values.TryGetValue("connect", out string joining))
            {
                lastPhone = joining;
                message = new JsonObject
                {
                    ["event"] = "ms.channel.clientConnect",
                    ["data"] = new JsonObject { ["id"] = joining, ["isHost"] = false, ["connectTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["attributes"] = new JsonObject() },
                };
            }
            else if (values.TryGetValue("disconnect", out string leaving))
            {
                message = new JsonObject { ["event"] = "ms.channel.clientDisconnect", ["data"] = new JsonObject { ["id"] = leaving, ["isHost"] = false } };
            }
            else if (values.TryGetValue("event", out string eventName))
            {
                values.TryGetValue("data", out string data);
                message = new JsonObject
                {
                    ["event"] = eventName,
                    ["data"] = (data ?? "").Replace('\'', '"'),
                    ["from"] = values.TryGetValue("from", out string from) ? from : lastPhone,
                };
            }
            else
            {
                Console.Error.WriteLine("msf-server: message msf needs connect=, disconnect= or event=");
                return true;
            }
            foreach (var channel in targets)
            {
                Send(channel, message).Wait(5000);
            }
            return true;
        }
    }
}
