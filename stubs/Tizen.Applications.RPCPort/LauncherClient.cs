// Stand-in for a client app of a service's RPC port: the launcher's `message <port> command=<name>
// key=value ...` to a port where no message port but an RPC stub of the running app listens
// becomes a call of <name> with the other pairs as its bundle. The launcher connects once a port
// (as its caller app), registers one listener, and speaks the layout of the services' IPC library
// (CoBA CustomIPC): a call is (4 = sync call, name, encoded bundle), the answer (0, name, encoded
// bundle), a listener registration (2, 1, false, listener id), an event on the callback port
// (1, 1, once, listener id, bundle). Answers print as `rpc: <port> <name> key=value ...`, events
// as `rpc-event: <port> key=value ...`; no answer prints `rpc: <port> <name> (no answer)`. The
// app's connections back to the caller app (a reply to the caller's own port) are taken by the
// launcher too: each call prints as `rpc-call: <caller>/<port> <name> key=value ...`.
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;

namespace Tizen.Applications.RPCPort
{
    internal static class LauncherClient
    {
        const int MethodResult = 0;
        const int MethodCallback = 1;
        const int MethodRegisterListener = 2;
        const int MethodSendSync = 4;
        const int DelegateListener = 1;
        const string ListenerId = "launcher";
        const string CommandKey = "command";

        static readonly Dictionary<string, Port> connections = new Dictionary<string, Port>();

        /// <summary>Calls the RPC stub listening as portName; false when none listens.</summary>
        internal static bool Deliver(string portName, Bundle message)
        {
            StubBase stub;
            lock (Listeners.stubs)
            {
                Listeners.stubs.TryGetValue(portName ?? "", out stub);
            }
            if (stub == null)
            {
                return false;
            }
            message.TryGetItem(CommandKey, out string command);
            message.RemoveItem(CommandKey);
            Port port = Connect(stub, portName);

            var call = new Parcel();
            call.WriteInt(MethodSendSync);
            call.WriteString(command ?? "");
            call.WriteString(message.Encode());
            call.Send(port);

            Parcel answer = null;
            lock (port.inbox)
            {
                while (port.inbox.Count > 0)
                {
                    var parcel = port.inbox.Dequeue();
                    if (parcel.ReadInt() == MethodResult)
                    {
                        answer = parcel;
                    }
                }
            }
            if (answer == null)
            {
                Host.Print("rpc", portName + " " + command + " (no answer)");
                return true;
            }
            answer.ReadString();
            string encoded = answer.ReadString();
            Host.Print("rpc", portName + " " + command + Text(string.IsNullOrEmpty(encoded) ? null : Bundle.Decode(encoded)));
            return true;
        }

        static Port Connect(StubBase stub, string portName)
        {
            lock (connections)
            {
                if (connections.TryGetValue(portName, out var existing))
                {
                    return existing;
                }
                var main = new Port();
                var callback = new Port();
                var stubMain = new Port();
                var stubCallback = new Port();
                Port.Pair(main, stubMain);
                Port.Pair(callback, stubCallback);
                callback.arrived = p => PrintEvent(p, portName);
                Host.Print("rpc", "connect " + Host.AppId + "/" + portName);
                stub.Accept(Host.CallerAppId, Guid.NewGuid().ToString("N"), stubMain, stubCallback);
                connections[portName] = main;

                var register = new Parcel();
                register.WriteInt(MethodRegisterListener);
                register.WriteInt(DelegateListener);
                register.WriteBool(false);
                register.WriteString(ListenerId);
                register.Send(main);
                return main;
            }
        }

        /// <summary>
        /// The app connects back to the caller app the launcher spoke as (e.g. to answer a request
        /// on a port of the caller): the launcher takes the connection and prints each call that
        /// arrives as `rpc-call: <caller>/<port> <name> key=value ...`. False for any other app,
        /// or before the launcher spoke to a stub.
        /// </summary>
        internal static bool AcceptBack(string appid, string portName, out Port main, out Port callback)
        {
            main = callback = null;
            lock (connections)
            {
                if (connections.Count == 0 || appid != Host.CallerAppId)
                {
                    return false;
                }
            }
            main = new Port();
            callback = new Port();
            var peer = new Port();
            Port.Pair(main, peer);
            Port.Pair(callback, new Port());
            peer.arrived = p => PrintCall(p, appid + "/" + portName);
            return true;
        }

        static void PrintCall(Port port, string target)
        {
            var parcel = new Parcel(port);
            int method = parcel.ReadInt();
            if (method < MethodSendSync)
            {
                return;
            }
            string name = parcel.ReadString();
            string encoded = parcel.ReadString();
            Host.Print("rpc-call", target + " " + name + Text(string.IsNullOrEmpty(encoded) ? null : Bundle.Decode(encoded)));
        }

        static void PrintEvent(Port port, string portName)
        {
            var parcel = new Parcel(port);
            if (parcel.ReadInt() != MethodCallback)
            {
                return;
            }
            parcel.ReadInt();
            parcel.ReadBool();
            parcel.ReadString();
            Host.Print("rpc-event", portName + Text(parcel.ReadBundle()));
        }

        static string Text(Bundle bundle)
        {
            if (bundle == null)
            {
                return "";
            }
            return Host.Format(bundle.Keys.Select(key => new KeyValuePair<string, string>(key, bundle.TryGetItem(key, out string value) ? value : bundle.GetItem(key)?.ToString())));
        }
    }
}
