// Stand-in for the platform's RPC port between two processes: on the TV a proxy reaches the stub of
// another running app. Here two launcher runs meet in the folder that their setting rpc.shared
// names (opt-in: without it nothing of this runs): a stub that listens in such a run also listens
// on the local socket <folder>/<app id>#<port>, and a proxy whose stub is not in its own process
// connects to that socket. Parcels go over it both ways (the main port's and the callback port's),
// value by value; a proxy's read waits for the answer; the stub takes its calls on the main loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using StubHost;

namespace Tizen.Applications.RPCPort
{
    internal static class RemoteLink
    {
        const byte MainChannel = 0;
        const byte CallbackChannel = 1;

        static string SocketPath(string appId, string port)
        {
            string folder = Host.Setting("rpc.shared");
            return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, appId + "#" + port);
        }

        /// <summary>Lets the proxies of the other runs reach the stub, when the run shares its stubs.</summary>
        internal static void Serve(StubBase stub)
        {
            string path = SocketPath(Host.AppId, stub.PortName);
            if (path == null)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            var listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            listener.Bind(new UnixDomainSocketEndPoint(path));
            listener.Listen(8);
            var thread = new Thread(() =>
            {
                while (true)
                {
                    Socket client;
                    try
                    {
                        client = listener.Accept();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    var stream = new NetworkStream(client, true);
                    var reader = new BinaryReader(stream);
                    string sender = reader.ReadString();
                    string instance = reader.ReadString();
                    var writer = new BinaryWriter(stream);
                    var (stubMain, linkMain) = Pair(writer, MainChannel);
                    var (stubCallback, linkCallback) = Pair(writer, CallbackChannel);
                    stub.Accept(sender, instance, stubMain, stubCallback);
                    // The caller's parcels reach the stub on the app's main loop, as the platform's do.
                    var received = stubMain.arrived;
                    stubMain.arrived = p => Host.Loop.Post(() => received(p));
                    new Thread(() => Read(reader, linkMain, linkCallback)) { IsBackground = true, Name = "rpc-" + instance }.Start();
                }
            }) { IsBackground = true, Name = "rpc-" + stub.PortName };
            thread.Start();
        }

        /// <summary>
        /// Connects to the stub of that app in another run; the proxy's main and callback ports, or
        /// null when no run shares it. closed runs when that run ends the link.
        /// </summary>
        internal static (Port main, Port callback)? Connect(string appId, string port, Action callbackArrived, Action closed)
        {
            string path = SocketPath(appId, port);
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                socket.Connect(new UnixDomainSocketEndPoint(path));
            }
            catch (SocketException)
            {
                socket.Dispose();
                return null;
            }
            var stream = new NetworkStream(socket, true);
            var writer = new BinaryWriter(stream);
            writer.Write(Host.AppId);
            writer.Write(Guid.NewGuid().ToString("N"));
            writer.Flush();
            var (main, linkMain) = Pair(writer, MainChannel);
            var (callback, linkCallback) = Pair(writer, CallbackChannel);
            main.waits = true;
            callback.arrived = _ => callbackArrived();
            var reader = new BinaryReader(stream);
            var thread = new Thread(() =>
            {
                Read(reader, linkMain, linkCallback);
                closed();
            }) { IsBackground = true, Name = "rpc-" + port };
            thread.Start();
            return (main, callback);
        }

        /// <summary>A local port and its peer, which writes what is sent to it to the socket.</summary>
        static (Port local, Port link) Pair(BinaryWriter writer, byte channel)
        {
            var local = new Port();
            var link = new Port();
            Port.Pair(local, link);
            link.arrived = p =>
            {
                Parcel parcel;
                lock (p.inbox)
                {
                    parcel = p.inbox.Dequeue();
                }
                Write(writer, channel, parcel);
            };
            return (local, link);
        }

        static void Write(BinaryWriter writer, byte channel, Parcel parcel)
        {
            var values = new List<object>(parcel.Values);
            try
            {
                lock (writer)
                {
                    writer.Write(channel);
                    writer.Write(values.Count);
                    foreach (var v in values)
                    {
                        switch (v)
                        {
                            case int i:
                                writer.Write('i');
                                writer.Write(i);
                                break;
                            case bool b:
                                writer.Write('b');
                                writer.Write(b);
                                break;
                            case string s:
                                writer.Write('s');
                                writer.Write(s);
                                break;
                            case Bundle bundle:
                                writer.Write('B');
                                writer.Write(bundle.Encode());
                                break;
                            default:
                                writer.Write('n');
                                break;
                        }
                    }
                    writer.Flush();
                }
            }
            catch (IOException)
            {
                throw new InvalidIOException();
            }
        }

        /// <summary>Hands each parcel that comes over the socket to the local port of its channel, until the socket closes.</summary>
        static void Read(BinaryReader reader, Port linkMain, Port linkCallback)
        {
            try
            {
                while (true)
                {
                    byte channel = reader.ReadByte();
                    int count = reader.ReadInt32();
                    var parcel = new Parcel();
                    for (int n = 0; n < count; n++)
                    {
                        switch (reader.ReadChar())
                        {
                            case 'i':
                                parcel.Add(reader.ReadInt32());
                                break;
                            case 'b':
                                parcel.Add(reader.ReadBoolean());
                                break;
                            case 's':
                                parcel.Add(reader.ReadString());
                                break;
                            case 'B':
                                parcel.Add(Bundle.Decode(reader.ReadString()));
                                break;
                            default:
                                parcel.Add(null);
                                break;
                        }
                    }
                    (channel == CallbackChannel ? linkCallback : linkMain).Deliver(parcel);
                }
            }
            catch (Exception e) when (e is IOException || e is EndOfStreamException || e is ObjectDisposedException)
            {
            }
        }
    }
}
