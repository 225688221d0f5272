// Stand-in for the TV's IoT (OCF) server service (Tizen.TV.Service.IoT.Server): a server gives
// named channels; what the app sends on a channel prints `iot: <channel> <data>`. Nothing arrives
// on a channel and no connection change is raised here.
using System;
using System.Collections.Generic;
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
    }

    public static class ServerFactory
    {
        private static readonly Server server = new Server();

        public static IServer Create()
        {
            return server;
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
        }
    }
}
