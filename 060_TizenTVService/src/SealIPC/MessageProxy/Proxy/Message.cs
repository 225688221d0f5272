/*
 * Client side of an RPC port link to the "Message" port of the app named by `_appId`: it sends
 * Register, Unregister and Send requests as parcels and routes callback parcels back to registered
 * `NotifyCB` objects. Call `Connect` first, and wait for `OnConnectedEvent` to set `_online`,
 * because every request method throws while it is false. Register and Send write a method id and
 * their arguments, send under `_lock`, and block in `ConsumeCommand` until a result parcel
 * arrives. Callback parcels come in on the callback port and are matched against `_delegateList`
 * by delegate id and sequence number.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Seal;

namespace Tizen.TV.Service.SealIPC.MessageProxy.Proxy
{
    internal class Message : Tizen.Applications.RPCPort.ProxyBase
    {
        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler Rejected;
        public event MsgCallback MsgCB;
        /// <summary>
        /// Set and cleared only by the connect and disconnect events, and checked at the start of
        /// each request method.
        /// </summary>
        private bool _online = false;
        /// <summary>
        /// Keeps a send and its wait for a result together, so each result parcel is read by the
        /// request that caused it.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Callbacks that can still be triggered by the service; Register adds to it, and one-shot
        /// entries or DisposeCallback remove from it.
        /// </summary>
        private List<CallbackBase> _delegateList = new List<CallbackBase>();
        private readonly string _appId;
        public Message(string appId) => _appId = appId;
        public delegate void MsgCallback(string msg);
        protected override void OnConnectedEvent(string endPoint, string portName, Tizen.Applications.RPCPort.Port port)
        {
            SealLogger.D("OnConnectedEvent");
            _online = true;
            if (Connected != null)
            {
                // The endpoint string is passed as the sender here, where the other events pass
                // this proxy.
                Connected(endPoint, null);
            }
            SealLogger.D("OnConnectedEvent trigger connected event null");
        }
        protected override void OnDisconnectedEvent(string endPoint, string portName)
        {
            SealLogger.D("OnDisconnectedEvent");
            _online = false;
            Disconnected?.Invoke(this, null);
        }
        protected override void OnRejectedEvent(string endPoint, string portName)
        {
             SealLogger.D("OnRejectedEvent");
             Rejected?.Invoke(this, null);
        }
        private void ProcessReceivedEvent(Tizen.Applications.RPCPort.Parcel parcel)
        {
             SealLogger.D("ProcessReceivedEvent");
             
            // Reads the header in the same order CallbackBase.Serialize writes it; the `once` flag
            // read here is only logged, and removal depends on the local entry's Once.
            int delegateId = parcel.ReadInt();
            int seqId = parcel.ReadInt();
            bool once = parcel.ReadBool();

            SealLogger.D($"ProcessReceivedEvent, id : {delegateId}, seqId: {seqId}");

            foreach (CallbackBase i in _delegateList)
            {
                 SealLogger.D($"ProcessReceivedEvent, i.Id : {i.Id}, i.SeqId: {i.SeqId}, i.Once: {i.Once.ToString()}");
                // Both fields must match, because every NotifyCB shares Id 1; for example,
                // callbacks with SeqIds 0 and 1 are told apart only by SeqId.
                if (i.Id == delegateId && i.SeqId == seqId)
                {
                    i.OnReceivedEvent(parcel);
                    if (i.Once)
                    _delegateList.Remove(i);
                    break;
                }
            }
        }

        protected override void OnReceivedEvent(string endPoint, string portName)
        {
             SealLogger.D("OnReceivedEvent");
            // Reads from CallbackPort, not the request Port that ConsumeCommand reads from.
            Tizen.Applications.RPCPort.Parcel parcel = new Tizen.Applications.RPCPort.Parcel(CallbackPort);
            using (parcel)
            {
                int messageId = parcel.ReadInt();
                // Only parcels whose first int is 1, the __Callback id, are dispatched; any other
                // parcel is dropped.
                if (messageId != 1)
                    return;
                ProcessReceivedEvent(parcel);
            }
        }
        enum MethodId
        {
            __Result = 0,
            __Callback = 1,
            Register = 2,
            Unregister = 3,
            Send = 4
        }
        private void ConsumeCommand(out Tizen.Applications.RPCPort.Parcel parcel, Tizen.Applications.RPCPort.Port port)
        {
             SealLogger.D("ConsumeCommand");
            // Blocks until a parcel starting with __Result (0) arrives, disposing every other
            // parcel read before it.
            while (true)
            {
                Tizen.Applications.RPCPort.Parcel received = new Tizen.Applications.RPCPort.Parcel(port);
                int msgId = received.ReadInt();
                if (msgId == (int)MethodId.__Result)
                {
                    parcel = received;
                    break;
                }
                else
                {
                    received.Dispose();
                    continue;
                }
            }
        }
        enum DelegateId
        {
            NotifyCB = 1
        }

        /// <summary>
        /// Connects to the "Message" port of `_appId`; the three listed exceptions are only logged,
        /// so the caller gets no exception and `_online` stays false.
        /// </summary>
        public void Connect()
        {
             SealLogger.D("Connect");
            try
            {
                base.Connect(_appId, "Message");
            }
            catch (Tizen.Applications.RPCPort.InvalidIDException e)
            {
                SealLogger.E("connect fail, invalid ID : " + e.ToString());
            }
            catch (Tizen.Applications.RPCPort.InvalidIOException e)
            {
                SealLogger.E("connect fail, invalid IO" + e.ToString());
            }
            catch (Tizen.Applications.RPCPort.PermissionDeniedException e)
            {
                SealLogger.E("connect fail, Permission Denied" + e.ToString());
            }
        }

        /// <summary>
        /// Removes the first entry whose Tag ("Id::SeqId") equals `tag`, then stops enumerating
        /// because the list has changed.
        /// </summary>
        private void DisposeCallback(string tag)
        {
            foreach (CallbackBase i in _delegateList)
            {
                if (i.Tag.Equals(tag))
                {
                    _delegateList.Remove(i);
                    break;
                }
            }
        }
         // callback param base class
        public abstract class CallbackBase
        {
            /// <summary>
            /// Field order here must match Deserialize and ProcessReceivedEvent: Id, SeqId, then
            /// Once.
            /// </summary>
            internal static void Serialize(Tizen.Applications.RPCPort.Parcel _indata, CallbackBase param)
            {
                _indata.WriteInt(param.Id);
                _indata.WriteInt(param.SeqId);
                _indata.WriteBool(param.Once);
            }
            internal static void Deserialize(Tizen.Applications.RPCPort.Parcel _indata, CallbackBase param)
            {
                param.Id = _indata.ReadInt();
                param.SeqId = _indata.ReadInt();
                param.Once = _indata.ReadBool();
            }
            /// <summary>
            /// Shared by all CallbackBase subclasses, so each new callback gets the next SeqId in
            /// one process-wide sequence.
            /// </summary>
            private static volatile int _seqNum = 0;
            public string Tag
            {
                // For example, Id 1 and SeqId 3 give "1::3".
                get { return Id.ToString() + "::" + SeqId.ToString(); }
            }
            internal int Id;
            internal int SeqId;
            internal bool Once; // once delegate will be removed from list

            public CallbackBase(int delegateId, bool once)
            {
                Id = delegateId;
                SeqId = _seqNum++;
                Once = once;
            }
             internal virtual void OnReceivedEvent(Tizen.Applications.RPCPort.Parcel p) { }
        }
        public sealed class NotifyCB : CallbackBase
        {
            public delegate void Callback(string sender, Tizen.Applications.Bundle msg);
            public event Callback Received;
            /// <summary>
            /// Every NotifyCB uses delegate id 1; with the default `once = false` it stays in the
            /// list after each callback.
            /// </summary>
            public NotifyCB(bool once = false) : base((int)DelegateId.NotifyCB, once) { }
            /// <summary>
            /// Called after ProcessReceivedEvent has used up the header, so the parcel now starts
            /// with the sender string and then the bundle.
            /// </summary>
            internal override void OnReceivedEvent(Tizen.Applications.RPCPort.Parcel parcel)
             {
                 string sender = parcel.ReadString();
                 Tizen.Applications.Bundle msg = parcel.ReadBundle();
                 if (Received != null)
                 {
                     Received(sender, msg);
                 }
                 SealLogger.D($"OnReceivedEvent: sender: {sender} , content: {msg}");
             }
        }
        /// <summary>
        /// Sends method 2 with `name` and the callback header, and returns the int from the result
        /// parcel.
        /// </summary>
        public int Register(string name, NotifyCB cb)
        {
            if (!_online)
                throw new Tizen.Applications.RPCPort.NotConnectedSocketException();
            using (Tizen.Applications.RPCPort.Parcel _indata = new Tizen.Applications.RPCPort.Parcel())
            {
                _indata.WriteInt((int)MethodId.Register);
                _indata.WriteString(name);
                CallbackBase.Serialize(_indata, cb);
                Tizen.Applications.RPCPort.Parcel _outdata;
                lock (_lock)
                {
                    // The callback is added to the list before the request goes out, inside the
                    // same lock.
                    _delegateList.Add(cb);
                    _indata.Send(base.Port);
                    ConsumeCommand(out _outdata, base.Port);
                }
                if (_outdata == null)
                {
                    throw new Tizen.Applications.RPCPort.InvalidProtocolException();
                }
                int _retVal = _outdata.ReadInt();
                _outdata.Dispose();
                return _retVal;
            }
        }
        /// <summary>
        /// Sends method 3 with no arguments and does not wait for a result; `_delegateList` is left
        /// as it is.
        /// </summary>
        public void Unregister()
        {
            SealLogger.D("TIDL Unregister");
            if (!_online)
                throw new Tizen.Applications.RPCPort.NotConnectedSocketException();
            using (Tizen.Applications.RPCPort.Parcel _indata = new Tizen.Applications.RPCPort.Parcel())
            {
                _indata.WriteInt((int)MethodId.Unregister);
                lock (_lock)
                {
                    SealLogger.D("TIDL Send Unregister message");
                    _indata.Send(base.Port);
                }
            }
        }
        /// <summary>
        /// Sends method 4 with the bundle and waits for a string reply.
        /// </summary>
        public string Send(Tizen.Applications.Bundle msg)
        {
            if (!_online)
                throw new Tizen.Applications.RPCPort.NotConnectedSocketException();
            using (Tizen.Applications.RPCPort.Parcel _indata = new Tizen.Applications.RPCPort.Parcel())
            {
                _indata.WriteInt((int)MethodId.Send);
                _indata.WriteBundle(msg);
                Tizen.Applications.RPCPort.Parcel _outdata;
                lock (_lock)
                {
                    _indata.Send(base.Port);
                    ConsumeCommand(out _outdata, base.Port);
                }
                if (_outdata == null)
                {
                    throw new Tizen.Applications.RPCPort.InvalidProtocolException();
                }
                string _retVal = _outdata.ReadString();
                _outdata.Dispose();
                SealLogger.D("ret = " + _retVal);
                // The same reply string is passed to MsgCB before it is returned, so subscribers
                // and the caller both get it.
                if (MsgCB != null)
                {
                    MsgCB(_retVal);
                }
                return _retVal;
            }
        }
    }
}
