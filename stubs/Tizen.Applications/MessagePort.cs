// Stand-in for the platform's message ports: a message sent prints; a message from the launcher's
// `message <port> key=value ...` command reaches the local port listening under that name, from
// the launcher's caller app (`key[]=a,b,c` puts a string array under the key; `key:i32=1,2`,
// `key:f32=0.5,1` and `key:hex=0a0b` put bytes: the numbers little-endian, one after the other).
// Where no message port but an RPC stub listens under the name, the message is an RPC call
// (RPCPort/LauncherClient.cs).
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.Applications.Messages
{
    public class RemoteValues
    {
        public string AppId { get; set; }
        public string PortName { get; set; }
        public bool Trusted { get; set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public RemoteValues Remote { get; set; }
        public Bundle Message { get; set; }
    }

    public class MessagePort : IDisposable
    {
        static readonly List<MessagePort> listening = new List<MessagePort>();

        public MessagePort(string portName, bool trusted)
        {
            if (string.IsNullOrEmpty(portName))
            {
                throw new ArgumentException("portName");
            }
            PortName = portName;
            Trusted = trusted;
        }

        public string PortName { get; }
        public bool Trusted { get; }
        public bool Listening { get; private set; }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void Listen()
        {
            lock (listening)
            {
                if (!listening.Contains(this))
                {
                    listening.Add(this);
                }
            }
            Listening = true;
        }

        public void StopListening()
        {
            lock (listening)
            {
                listening.Remove(this);
            }
            Listening = false;
        }

        public void Send(Bundle message, string remoteAppId, string remotePortName)
        {
            Send(message, remoteAppId, remotePortName, false);
        }

        public void Send(Bundle message, string remoteAppId, string remotePortName, bool trusted)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            Host.Print("message", remoteAppId + "/" + remotePortName + " " + message);
            if (remoteAppId == Host.AppId)
            {
                Host.Loop.Post(() => Deliver(remotePortName, message, Host.AppId, PortName));
            }
        }

        /// <summary>A message from the launcher to the local port of that name.</summary>
        internal static void Deliver(string portName, List<KeyValuePair<string, string>> pairs)
        {
            // The phone's side of the multi-screen channel (port msf) goes to the MSF server stand-in,
            // of the IoT server's channels (port iot) to the IoT server stand-in.
            if (StubHost.MsfServer.Deliver(portName, pairs) || Tizen.TV.Service.IoT.Server.ServerFactory.Deliver(portName, pairs))
            {
                return;
            }
            var bundle = new Bundle();
            foreach (var pair in pairs)
            {
                // key:i32=1,2 / key:f32=0.5,1 / key:hex=0a0b give the key bytes (numbers little-endian).
                int colon = pair.Key.LastIndexOf(':');
                if (colon > 0 && TryBytes(pair.Key.Substring(colon + 1), pair.Value, out byte[] bytes))
                {
                    bundle.SetItem(pair.Key.Substring(0, colon), bytes);
                }
                // key[]=a,b,c gives the key a string array.
                else if (pair.Key.EndsWith("[]", StringComparison.Ordinal))
                {
                    bundle.SetItem(pair.Key.Substring(0, pair.Key.Length - 2), pair.Value.Split(',', StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    bundle.SetItem(pair.Key, pair.Value);
                }
            }
            if (!Deliver(portName, bundle, Host.CallerAppId, "launcher") && !Tizen.Applications.RPCPort.LauncherClient.Deliver(portName, bundle))
            {
                Console.Error.WriteLine("launcher: no local port or RPC stub listens as " + portName);
            }
        }

        static bool TryBytes(string type, string text, out byte[] bytes)
        {
            var list = new List<byte>();
            var invariant = global::System.Globalization.CultureInfo.InvariantCulture;
            switch (type)
            {
                case "i32":
                    foreach (var item in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
                    {
                        list.AddRange(BitConverter.GetBytes(int.Parse(item, invariant)));
                    }
                    break;
                case "f32":
                    foreach (var item in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
                    {
                        list.AddRange(BitConverter.GetBytes(float.Parse(item, invariant)));
                    }
                    break;
                case "hex":
                    list.AddRange(Convert.FromHexString(text));
                    break;
                default:
                    bytes = null;
                    return false;
            }
            bytes = list.ToArray();
            return true;
        }

        internal static bool IsListening(string portName)
        {
            lock (listening)
            {
                return listening.Exists(p => p.PortName == portName);
            }
        }

        static bool Deliver(string portName, Bundle bundle, string fromApp, string fromPort)
        {
            List<MessagePort> ports;
            lock (listening)
            {
                ports = listening.FindAll(p => p.PortName == portName);
            }
            foreach (var port in ports)
            {
                port.MessageReceived?.Invoke(port, new MessageReceivedEventArgs
                {
                    Message = bundle,
                    Remote = new RemoteValues { AppId = fromApp, PortName = fromPort, Trusted = port.Trusted },
                });
            }
            return ports.Count > 0;
        }

        public void Dispose()
        {
            StopListening();
        }
    }
}
