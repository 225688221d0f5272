// Stand-in for the TV's IoT (OCF) server service (Tizen.TV.Service.IoT.Server): a server gives
// named channels and the signed-in account (its Uid: setting iot.account.uid); what the app sends
// on a channel prints `iot: <channel> <data>`. The phone's side comes from the launcher:
// `message iot channel=<name> data=<text>` (JSON written with single quotes) is received on that
// channel. No connection change is raised here.
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;

namespace Tizen.TV.Service.IoT.Server
{
    public class ReceivedDataEventArgs : EventArgs
    {
        public ReceivedDataEventArgs(string data)
        {
            Data = data;
        }

        public string Data { get; }
    }

    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(bool data)
        {
            Data = data;
        }

        public bool Data { get; }
    }

    public interface IChannel
    {
        string Name { get; }
        event EventHandler<ReceivedDataEventArgs> OnReceived;
        event EventHandler<ConnectionEventArgs> OnConnectionChanged;
        void Send(string data);
    }

    public interface IServer
    {
        IChannel Channel(string name);
        Account Account();
    }

    public class Account
    {
        public string Uid { get; internal set; }
    }

    public static class ServerFactory
    {
        private static readonly Server server = new Server();

        public static IServer Create()
        {
            return server;
        }

        /// <summary>The launcher's `message iot channel=... data=...`: the data arrives on the channel.</summary>
        internal static bool Deliver(string portName, List<KeyValuePair<string, string>> pairs)
        {
            if (portName != "iot")
            {
                return false;
            }
            var values = pairs.GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            values.TryGetValue("channel", out string name);
            values.TryGetValue("data", out string data);
            ((ServerChannel)server.Channel(name)).Receive((data ?? "").Replace('\'', '"'));
            return true;
        }

        private class Server : IServer
        {
            private readonly Dictionary<string, IChannel> channels = new Dictionary<string, IChannel>();

            public IChannel Channel(string name)
            {
                lock (channels)
                {
                    if (!channels.TryGetValue(name ?? "", out var channel))
                    {
                        channels[name ?? ""] = channel = new ServerChannel(name ?? "");
                    }
                    return channel;
                }
            }

            public Account Account()
            {
                return new Account { Uid = Host.Setting("iot.account.uid", "") };
            }
        }

        private class ServerChannel : IChannel
        {
            public ServerChannel(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public event EventHandler<ReceivedDataEventArgs> OnReceived;
            public event EventHandler<ConnectionEventArgs> OnConnectionChanged;

            public void Send(string data)
            {
                Host.Print("iot", Name + " " + data);
            }

            internal void Receive(string data)
            {
                OnReceived?.Invoke(this, new ReceivedDataEventArgs(data));
            }
        }
    }
}
