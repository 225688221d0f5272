// Stand-in for the platform's message ports: a message sent prints; a message from the launcher's
// `message <port> key=value ...` command reaches the local port listening under that name, from
// the launcher's caller app (`key[]=a,b,c` puts a string array under the key).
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
            var bundle = new Bundle();
            foreach (var pair in pairs)
            {
                // key[]=a,b,c gives the key a string array.
                if (pair.Key.EndsWith("[]", StringComparison.Ordinal))
                {
                    bundle.SetItem(pair.Key.Substring(0, pair.Key.Length - 2), pair.Value.Split(',', StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    bundle.SetItem(pair.Key, pair.Value);
                }
            }
            if (!Deliver(portName, bundle, Host.CallerAppId, "launcher"))
            {
                Console.Error.WriteLine("launcher: no local port listens as " + portName);
            }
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
