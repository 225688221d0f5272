/*
 * Client end of a custom RPC-port channel: Proxy extends ProxyBase, connects to one app's port and
 * sends Parcels tagged with a MethodId. Call Connect and wait for the Connected event first. Every
 * send and listener call throws NotConnectedSocketException until OnConnectedEvent sets online,
 * and a disconnect or rejection clears it again. Each Send on Port runs under the autolock
 * monitor. Listeners live in listenerList by ListenerId, and callbacks arriving on CallbackPort
 * reach them through OnReceivedEvent.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    public sealed class Proxy : ProxyBase, IProxy
    {
        private string appID;
        private string portName;
        private bool online = false;
        /// <summary>
        /// Monitor held for every write to Port. Dispose sets it to null, so a send after Dispose
        /// fails at the lock with ArgumentNullException.
        /// </summary>
        private object autolock = new Object();
        private bool disposed = false;
        /// <summary>
        /// Registered listeners keyed by ListenerId. After Dispose nulls it, registration skips
        /// this bookkeeping and incoming callbacks are dropped.
        /// </summary>
        private Dictionary<string, CallbackBase> listenerList = new Dictionary<string, CallbackBase>();

        /// <summary>
        /// Runs the privilege check, then only stores the target; it does not connect, so Connect
        /// must follow.
        /// </summary>
        public Proxy(string appId, string port)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("Create Proxy, appID: %s1, port: %s2", s1: appId, s2: port);
            appID = appId;
            portName = port;
        }

        ~Proxy()
        {
            FSLogger.DebugC("");
            Dispose(false);
        }

        public new void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once, guarded by disposed. The managed path clears listeners and event subscribers
        /// so they are not kept alive, then calls base.Dispose.
        /// </summary>
        private new void Dispose(bool disposing)
        {
            FSLogger.DebugC("");
            if (disposed)
                return;

            if (disposing)
            {
                if (listenerList != null)
                {
                    listenerList.Clear();
                    listenerList = null;
                }
                Connected = null;
                Disconnected = null;
                Rejected = null;
                autolock = null;
                base.Dispose();
            }
            disposed = true;
        }

        /// <summary>
        /// Starts the base connection to appID and portName; success arrives later through
        /// OnConnectedEvent. Failures are logged and rethrown.
        /// </summary>
        public void Connect()
        {
            try
            {
                Connect(appID, portName);
            }
            catch (Exception ne)
            {
                FSLogger.Error(ne);
                throw ne;
            }
        }

        private void DisposeCallback(string id)
        {
            if (listenerList != null && listenerList.ContainsKey(id))
            {
                listenerList.Remove(id);
            }
        }

        /// <summary>
        /// A duplicate ListenerId throws ArgumentException before anything is sent. Otherwise the
        /// listener is recorded locally first, then the parcel is sent.
        /// </summary>
        public void RegisterListener(IPCListener listener)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel parcel = new Parcel())
            {
                ParcelUtil.MakeParcel((int)MethodId.RegisterListener, parcel, listener);
                FSLogger.DebugC("id = %s1", s1: listener.ListenerId);

                if (listenerList != null)
                {
                    if (!listenerList.ContainsKey(listener.ListenerId))
                    {
                        listenerList.Add(listener.ListenerId, listener);
                    }
                    else
                    {
                        throw new ArgumentException("Same listener already exist");
                    }
                }

                lock (autolock)
                {
                    parcel.Send(Port);
                }
            }
        }

        public void UnregisterListener(IPCListener listener)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel parcel = new Parcel())
            {
                ParcelUtil.MakeParcel((int)MethodId.UnregisterListener, parcel, listener);
                FSLogger.DebugC("id = %s1", s1: listener.ListenerId);

                lock (autolock)
                {
                    parcel.Send(Port);
                }
            }

            // The local entry goes only after the UnregisterListener parcel has been sent.
            DisposeCallback(listener.ListenerId);
        }

        /// <summary>
        /// Blocks for the reply. The lock spans Send and ConsumeCommand so the Result read belongs
        /// to this request and no other thread's message slips between them. Only the reply Bundle
        /// is returned; the parsed function id is not.
        /// </summary>
        public Bundle SendSync(string functionID, Bundle param)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel sendPacket = new Parcel())
            {
                try
                {
                    ParcelUtil.MakeParcel(sendPacket, (int)MethodId.SendSync, functionID, param);

                    Parcel receivedPacket;
                    lock (autolock)
                    {
                        sendPacket.Send(Port);
                        ConsumeCommand(out receivedPacket, Port);
                    }

                    if (receivedPacket == null)
                    {
                        throw new InvalidProtocolException();
                    }

                    string funcId;
                    Bundle resultbundle;
                    ParcelUtil.ParseParcel(receivedPacket, out funcId, out resultbundle);
                    receivedPacket.Dispose();
                    return resultbundle;
                }
                catch (Exception setopt)
                {
                    FSLogger.Error(setopt);
                    throw setopt;
                }
            }
        }

        /// <summary>
        /// Nothing is read back. Building and sending each run inside a CheckDeadlock scope named
        /// for the step.
        /// </summary>
        public void SendAsync(string functionID, Bundle param)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel sendPacket = new Parcel())
            {
                using (var cd = new CheckDeadlock("MakeParcel"))
                {
                    ParcelUtil.MakeParcel(sendPacket, (int)MethodId.SendAsync, functionID, param);
                }
                using (var cd = new CheckDeadlock("SendAsync"))
                {
                    lock (autolock)
                    {
                        sendPacket.Send(Port);
                    }
                }
            }
        }

        /// <summary>
        /// Same as SendAsync but tagged MethodId.SendAsyncByThread; not part of IProxy.
        /// </summary>
        public void SendAsyncByThread(string functionID, Bundle param)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel parcel = new Parcel())
            {
                using (var cd = new CheckDeadlock("MakeParcel"))
                {
                    ParcelUtil.MakeParcel(parcel, (int)MethodId.SendAsyncByThread, functionID, param);
                }
                using (var cd = new CheckDeadlock("SendAsyncByThread"))
                {
                    lock (autolock)
                    {
                        parcel.Send(Port);
                    }
                }
            }
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler Rejected;

        protected override void OnConnectedEvent(string endPoint, string portName, Port port)
        {
            // Set before raising Connected, so a Connected handler can send at once.
            online = true;
            FSLogger.ErrorC("");
            Connected?.Invoke(this, null);
        }

        protected override void OnDisconnectedEvent(string endPoint, string portName)
        {
            FSLogger.ErrorC("");
            online = false;
            Disconnected?.Invoke(this, null);
        }

        protected override void OnRejectedEvent(string endPoint, string portName)
        {
            FSLogger.DebugC("");
            online = false;
            Rejected?.Invoke(this, null);
        }

        /// <summary>
        /// Fields are read in a fixed order (delegate id, result flag, listener id, Bundle), which
        /// must match the sender's layout. The first listener matching both delegateId and
        /// ListenerId gets the Bundle. A once listener is removed after the loop, because removing
        /// inside foreach would throw InvalidOperationException. The Bundle is disposed afterwards,
        /// so a listener must not keep it.
        /// </summary>
        private void ProcessReceivedEvent(Parcel parcel)
        {
            if (listenerList == null)
                return;

            int delegateID = parcel.ReadInt();
            bool result = parcel.ReadBool();
            string listenerId = parcel.ReadString();
            Bundle bundle = parcel.ReadBundle();
            string removeKey = null;
            FSLogger.DebugC("ListenerId: %s1", s1: listenerId);

            foreach (KeyValuePair<string, CallbackBase> callbackBase in listenerList)
            {
                if (callbackBase.Value.delegateId == delegateID && callbackBase.Value.ListenerId == listenerId)
                {
                    callbackBase.Value.OnReceivedEvent(bundle);
                    if (callbackBase.Value.once) removeKey = callbackBase.Key;
                    break;
                }
            }
            if (removeKey != null)
            {
                listenerList.Remove(removeKey);
            }
            parcel.Dispose();
            bundle.Dispose();
        }

        /// <summary>
        /// A parcel whose first int is not Callback (1), such as a Result (0), is ignored.
        /// </summary>
        protected override void OnReceivedEvent(string endPoint, string portName)
        {
            using (Parcel parcel = new Parcel(CallbackPort))
            {
                int methodID = parcel.ReadInt();
                if (methodID != (int)MethodId.Callback)
                {
                    return;
                }
                ProcessReceivedEvent(parcel);
            }
        }

        /// <summary>
        /// Reads parcels from port until one starts with Result (0) and disposes the rest. For
        /// example, Callback (1) followed by Result (0): the first is dropped and the second is
        /// returned, positioned after its method id.
        /// </summary>
        private void ConsumeCommand(out Parcel parcel, Port port)
        {
            while (true)
            {
                Parcel parcel1 = new Parcel(port);
                int methodID = parcel1.ReadInt();
                if (methodID == (int)MethodId.Result)
                {
                    parcel = parcel1;
                    break;
                }
                parcel1.Dispose();
                parcel = null;
            }
        }
    }
}
