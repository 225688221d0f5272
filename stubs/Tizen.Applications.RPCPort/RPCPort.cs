// Stand-in for the platform's RPC port (Tizen.Applications.RPCPort): a proxy connects to a stub by
// app id and port name; parcels of values go both ways over the main port, and the stub's
// callbacks come back over the callback port. Here a proxy reaches a stub listening in the same
// process under the running app's id (the stub's handler runs at once, in the sender's thread);
// a run whose setting rpc.shared names a folder also reaches the stubs of the other launcher runs
// that name the same folder (RemoteLink.cs), and is disconnected when that run ends; any other app rejects the connection a second later
// (the platform first tries to start the stub's app). Each connect prints `rpc: connect <app>/<port>`.
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.Applications.RPCPort
{
    public class InvalidIOException : InvalidOperationException { }
    public class InvalidIDException : InvalidOperationException { }
    public class PermissionDeniedException : InvalidOperationException { }
    public class InvalidProtocolException : InvalidOperationException { }
    public class NotConnectedSocketException : InvalidOperationException { }
    public class InvalidCallbackException : InvalidOperationException { }

    /// <summary>
    /// One end of a connection. Parcels sent to a port wait in its peer's queue until read.
    /// </summary>
    public class Port
    {
        public enum Type
        {
            Main,
            Callback,
        }

        internal readonly Queue<Parcel> inbox = new Queue<Parcel>();
        internal Port peer;
        /// <summary>Parcels come from another process: reading waits for one (at most 10 s).</summary>
        internal bool waits;
        /// <summary>Called when a parcel arrives, with this port.</summary>
        internal Action<Port> arrived;

        internal static void Pair(Port a, Port b)
        {
            a.peer = b;
            b.peer = a;
        }

        internal void Deliver(Parcel parcel)
        {
            var target = peer ?? throw new InvalidIOException();
            lock (target.inbox)
            {
                target.inbox.Enqueue(parcel);
                global::System.Threading.Monitor.PulseAll(target.inbox);
            }
            target.arrived?.Invoke(target);
        }

        internal Parcel Take()
        {
            lock (inbox)
            {
                if (inbox.Count == 0 && waits)
                {
                    global::System.Threading.Monitor.Wait(inbox, 10000);
                }
                if (inbox.Count == 0)
                {
                    throw new InvalidIOException();
                }
                return inbox.Dequeue();
            }
        }
    }

    /// <summary>
    /// The values of one message, read back in the order they were written.
    /// </summary>
    public class Parcel : IDisposable
    {
        private readonly Queue<object> values = new Queue<object>();

        public Parcel()
        {
        }

        /// <summary>Takes the next parcel that arrived at the port.</summary>
        public Parcel(Port port)
        {
            if (port == null)
            {
                throw new InvalidIOException();
            }
            var received = port.Take();
            foreach (var v in received.values)
            {
                values.Enqueue(v);
            }
        }

        public void Send(Port p)
        {
            if (p == null)
            {
                throw new InvalidIOException();
            }
            var copy = new Parcel();
            foreach (var v in values)
            {
                copy.values.Enqueue(v);
            }
            p.Deliver(copy);
        }

        /// <summary>The values, in order (to carry the parcel to another process).</summary>
        internal IEnumerable<object> Values => values;

        internal void Add(object value) => values.Enqueue(value);

        public void WriteInt(int b) => values.Enqueue(b);
        public void WriteBool(bool b) => values.Enqueue(b);
        public void WriteString(string b) => values.Enqueue(b ?? "");
        public void WriteBundle(Bundle b) => values.Enqueue(b == null ? null : Bundle.Decode(b.Encode()));

        public int ReadInt() => Read<int>();
        public bool ReadBool() => Read<bool>();
        public string ReadString() => Read<string>();
        public Bundle ReadBundle() => Read<Bundle>();

        private T Read<T>()
        {
            if (values.Count == 0)
            {
                throw new InvalidIOException();
            }
            object v = values.Dequeue();
            return v == null ? default : (T)v;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The stubs listening in this process, by port name.
    /// </summary>
    internal static class Listeners
    {
        internal static readonly Dictionary<string, StubBase> stubs = new Dictionary<string, StubBase>();
    }

    public abstract class ProxyBase : IDisposable
    {
        protected Port Port { get; private set; }
        protected Port CallbackPort { get; private set; }

        protected abstract void OnConnectedEvent(string endPoint, string portName, Port port);
        protected abstract void OnDisconnectedEvent(string endPoint, string portName);
        protected abstract void OnRejectedEvent(string endPoint, string portName);
        protected abstract void OnReceivedEvent(string endPoint, string portName);

        /// <summary>
        /// Connects to the stub of the app; the result comes on the main loop through
        /// OnConnectedEvent or OnRejectedEvent.
        /// </summary>
        protected void Connect(string appid, string port)
        {
            Host.Print("rpc", "connect " + appid + "/" + port);
            StubBase stub = null;
            if (appid == Host.AppId)
            {
                lock (Listeners.stubs)
                {
                    Listeners.stubs.TryGetValue(port ?? "", out stub);
                }
            }
            if (stub == null && LauncherClient.AcceptBack(appid, port, out Port backMain, out Port backCallback))
            {
                Port = backMain;
                CallbackPort = backCallback;
                Host.Loop.Post(() => OnConnectedEvent(appid, port, backMain));
                return;
            }
            if (stub == null)
            {
                var link = RemoteLink.Connect(appid, port, () => OnReceivedEvent(appid, port), () => Host.Loop.Post(() => OnDisconnectedEvent(appid, port)));
                if (link == null)
                {
                    Host.Loop.PostDelayed(1000, () => OnRejectedEvent(appid, port));
                    return;
                }
                Port = link.Value.main;
                CallbackPort = link.Value.callback;
                Host.Loop.Post(() => OnConnectedEvent(appid, port, Port));
                return;
            }

            var main = new Port();
            var callback = new Port();
            var stubMain = new Port();
            var stubCallback = new Port();
            Port.Pair(main, stubMain);
            Port.Pair(callback, stubCallback);
            Port = main;
            CallbackPort = callback;
            string instance = Guid.NewGuid().ToString("N");
            callback.arrived = _ => OnReceivedEvent(appid, port);
            stub.Accept(Host.AppId, instance, stubMain, stubCallback);
            Host.Loop.Post(() => OnConnectedEvent(appid, port, main));
        }

        public void Dispose()
        {
            Port = null;
            CallbackPort = null;
        }
    }

    public abstract class StubBase : IDisposable
    {
        private readonly string portName;
        private readonly Dictionary<string, Port> callbackPorts = new Dictionary<string, Port>();

        public string PortName => portName;

        public StubBase(string portName)
        {
            this.portName = portName ?? "";
        }

        protected abstract void OnConnectedEvent(string sender, string instance);
        protected abstract void OnDisconnectedEvent(string sender, string instance);
        protected abstract bool OnReceivedEvent(string sender, string instance, Port port);
        protected abstract void OnTerminatedEvent();

        protected void Listen()
        {
            lock (Listeners.stubs)
            {
                Listeners.stubs[portName] = this;
            }
            RemoteLink.Serve(this);
        }

        /// <summary>The port of a connected client, by its instance.</summary>
        protected Port GetPort(Port.Type t, string instance)
        {
            if (t != Port.Type.Callback)
            {
                throw new InvalidIDException();
            }
            lock (callbackPorts)
            {
                return callbackPorts.TryGetValue(instance ?? "", out var p) ? p : throw new InvalidIDException();
            }
        }

        internal void Accept(string sender, string instance, Port main, Port callback)
        {
            lock (callbackPorts)
            {
                callbackPorts[instance] = callback;
            }
            main.arrived = p => OnReceivedEvent(sender, instance, p);
            OnConnectedEvent(sender, instance);
        }

        public void Dispose()
        {
            lock (Listeners.stubs)
            {
                if (Listeners.stubs.TryGetValue(portName, out var s) && s == this)
                {
                    Listeners.stubs.Remove(portName);
                }
            }
        }
    }
}
