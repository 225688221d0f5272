/*
 * Relays events and commands from this plugin to a stub application over a custom IPC proxy,
 * connecting lazily and holding messages back while the link is down. Each public send method
 * first asks CheckAndTryConnect whether the link is usable. If it is not, the method parks the
 * message and a background task starts a connection. When the proxy raises Connected, the parked
 * messages are flushed in a fixed order. One lock object guards the connection state and every
 * parked message, and the Disconnected and Rejected callbacks reset the state so that a later send
 * reconnects.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;
using Tizen.TV.System;
using Vconf = Tizen.TV.System.Vconf;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    internal class IPC_Proxy
    {
        /// <summary>
        /// Replaced on each connection attempt; Dispose unhooks and releases the previous instance
        /// first.
        /// </summary>
        private Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy.Proxy proxy = null;

        private enum State
        {
            Disconnected,   // Disconnected & not on trying connect 
            Connected,      // Connected
            Connecting,	    // Disconnected & trying connect
        }

        /// <summary>
        /// Read and written only under stateLock. It starts as Disconnected, so the first send
        /// triggers a connection attempt.
        /// </summary>
        private State state = State.Disconnected;
        /// <summary>
        /// Guards state and every stored-message field. The flush methods hold it while sending, so
        /// a parallel attempt to park a message waits until the flush ends.
        /// </summary>
        private object stateLock = new object();
        private string port = "DGB_STUB";

        internal string stubAppID = null;

        private readonly double interval = 15000;

        private List<StoredBPIEvent> storedBPIEvents = new List<StoredBPIEvent>();
        private List<StoredCompEvent> storedCompEvents = new List<StoredCompEvent>();

        private Bundle storedOnSelected = null;
        private Bundle storedOnMenuSelected = null;

        /// <summary>
        /// Shared retry budget: each exception in the connect task takes one off, and a new attempt
        /// is chained only while the count stays above zero.
        /// </summary>
        private int connectRetry = 3;

        public IPC_Proxy(string stubAppID)
        {
            this.stubAppID = stubAppID;
        }

        public void NotifyBPIEvent(IPCEvent ipcEvent, Bundle bundle)
        {
            FSLogger.DebugC("%s1, Event: %s2", s1: stubAppID, s2: FSLogger.GetEnumName(ipcEvent));

            // The app counts as the BPI target when its ID contains "sidebar" or equals the stub
            // ID the IPCManager singleton currently holds. Only the target may start a connection
            // or have its events parked.
            bool isBPIApp = true;

            // sidebar is not a BPI app.
            if (!stubAppID.Contains("sidebar"))
            {
                //  gets the home app ID and compare it to actual stub app ID.
                if (Singleton<IPCManager>.GetInstance().stubAppID != stubAppID)
                {
                    isBPIApp = false;
                    FSLogger.DebugC("current stub app : %s1 vs %s2", s1: Singleton<IPCManager>.GetInstance().stubAppID, s2: stubAppID);
                }
            }

            string eventType = ipcEvent.ToString();

            // Non-target apps pass needConnect false, so they send only on an existing link and
            // their events are otherwise dropped. Only OnBPIEvent from the target is parked for
            // replay.
            if (CheckAndTryConnect(isBPIApp) == false)
            {
                if (ipcEvent == IPCEvent.OnBPIEvent && isBPIApp)
                {
                    StoredBPIEvent newBPIEvent = new StoredBPIEvent(eventType, bundle);

                    lock (stateLock)
                    {
                        storedBPIEvents.Add(newBPIEvent);
                    }
                }
            }
            else
            {
                SendToBP(bundle, eventType);
            }
        }

        public void Send(string command, Bundle bundle)
        {
            FSLogger.DebugC("%s1, command: %s2", s1: stubAppID, s2: command);

            // OnSelected and OnMenuSelected are the only commands kept while offline; any other
            // command sent before the link is up is dropped.
            bool onSelected = false;

            if (command == IPCEvent.OnSelected.ToString())
            {
                onSelected = true;
            }

            bool onMenuSelected = false;

            if (command == IPCEvent.OnMenuSelected.ToString())
            {
                onMenuSelected = true;
            }

            if (CheckAndTryConnect() == false)
            {
                if (onSelected)
                {
                    lock (stateLock)
                    {
                        // Only the newest selection survives: the previous stored bundle is
                        // disposed and replaced, so three offline selections replay as one.
                        storedOnSelected?.Dispose();
                        storedOnSelected = null;

                        storedOnSelected = new Bundle(bundle.SafeBundleHandle);
                    }
                }

                if (onMenuSelected)
                {
                    lock (stateLock)
                    {
                        storedOnMenuSelected?.Dispose();
                        storedOnMenuSelected = null;

                        storedOnMenuSelected = new Bundle(bundle.SafeBundleHandle);
                    }
                }
            }
            else
            {
                if (onSelected)
                {
                    FSLogger.DebugC("ResourceSetCpuInheritance: %s1", s1: stubAppID);

                    // Requests CPU inheritance for the stub app before the selection is delivered,
                    // the same call the offline replay in SendStoredOnSelected makes.
                    Resource.ResourceSetCpuInheritance(0, stubAppID, 500);
                }

                SendToBP(bundle, command);
            }
        }

        public void SendThread(string command, Bundle bundle)
        {
            FSLogger.DebugC("%s1, command: %s2", s1: stubAppID, s2: command);

            if (CheckAndTryConnect() == false)
            {
                // While offline, only the command name and the UID under KEY_FIRST_PARAM are kept,
                // not the bundle. They are later batched into a single StoredCompEvents message.
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string uid);

                StoredCompEvent store = new StoredCompEvent(command, uid);

                lock (stateLock)
                {
                    storedCompEvents.Add(store);
                }
            }
            else
            {
                SendToBP(bundle, command, true);
            }
        }

        //
        // Common
        //

        internal void SendToBP(Bundle bundle, string command, bool thread = false)
        {
            // At most two attempts. A failed call is retried only when it took at least 10000000
            // units of FSLogger.CurrentTime; a quicker failure is logged and the message is
            // dropped. Example: slow failure (maxTry 2 to 1), retry, slow failure again (1 to 0),
            // and the loop ends with nothing sent.
            int maxTry = 2;

            while (maxTry > 0)
            {
                long currTick = FSLogger.CurrentTime();

                try
                {
                    if (thread)
                    {
                        proxy.SendAsyncByThread(command, bundle);
                    }
                    else
                    {
                        proxy.SendAsync(command, bundle);
                    }
                }
                catch (Exception)
                {
                    if (FSLogger.CurrentTime() - currTick >= 10000000)
                    {
                        FSLogger.ErrorC("Timeout : %d1", d1: maxTry);

                        maxTry--;
                    }
                    else
                    {
                        FSLogger.ErrorC("Send Error");

                        return;
                    }

                    continue;
                }

                return;
            }
        }

        private bool CheckAndTryConnect(bool needConnect = true)
        {
            // No connection is attempted until this vconf value is non-zero. Until then every
            // caller gets false and parks or drops its message.
            Vconf.GetInt("memory/eden/home_sidebar_ready", out int ready);

            if (ready == 0)
            {
                return false;
            }

            lock (stateLock)
            {
                FSLogger.DebugC("DGB IPCProxy connected: %s1, %s2", s1: stubAppID, s2: FSLogger.GetEnumName(state));

                // A connection in progress counts as unusable, so callers park their messages for
                // the OnConnected flush instead of sending.
                if (state == State.Connecting)
                {
                    return false;
                }

                if (state == State.Connected)
                {
                    return true;
                }
            }

            if (!needConnect)
            {
                return false;
            }

            //
            // Try to connect with Home
            //

            FSParallelThread.Task(
            (o) =>
            {
                try
                {
                    // Re-checked under the lock so that, when several callers all saw
                    // Disconnected, only one of them starts a connection; the others leave here.
                    lock (stateLock)
                    {
                        if (state != State.Disconnected)
                        {
                            return null;
                        }

                        state = State.Connecting;
                    }

                    // Drops any previous proxy before a new one is built, so the old proxy's late
                    // callbacks cannot change state.
                    Dispose();

                    proxy = new Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy.Proxy(stubAppID, port);

                    proxy.Connected += OnConnected;
                    proxy.Disconnected += OnDisconnected;
                    proxy.Rejected += OnRejected;

                    // The outcome arrives through OnConnected or OnRejected; state stays
                    // Connecting until one of them runs.
                    proxy.Connect();
                }
                catch (Exception e)
                {
                    lock (stateLock)
                    {
                        state = State.Disconnected;
                    }

                    // Starting from 3 with no earlier failures, the chain runs three attempts: 3
                    // to 2 retries, 2 to 1 retries, and 1 to 0 stops.
                    connectRetry--;

                    if (connectRetry > 0)
                    {
                        CheckAndTryConnect();
                    }
                }

                return null;
            },
            null,
            false,
            5000);

            // Returns false even after scheduling a connection, so the caller parks the message
            // and OnConnected delivers it.
            return false;
        }

        private void SendStoredBPIEvents()
        {
            // Replays parked BPI events in arrival order, then empties the list. An event whose
            // SendToBP fails is not parked again.
            lock (stateLock)
            {
                foreach (StoredBPIEvent evt in storedBPIEvents)
                {
                    SendToBP(evt.bundle, evt.type);
                }

                storedBPIEvents.Clear();
            }
        }

        private void SendStoredCompEvents()
        {
            lock (stateLock)
            {
                if (storedCompEvents != null && storedCompEvents.Count > 0)
                {
                    // JsonConvert writes the public fields, so two parked events become
                    // [{"type":"A","UID":"1"},{"type":"B","UID":"2"}] in one bundle under
                    // KEY_FIRST_PARAM.
                    string serializedCompEvents = JsonConvert.SerializeObject(storedCompEvents);

                    FSLogger.ErrorC("%s1", s1: serializedCompEvents);

                    Bundle bundle = new Bundle();
                    bundle.AddItem(CommonKey.KEY_FIRST_PARAM, serializedCompEvents);

                    SendToBP(bundle, "StoredCompEvents");

                    storedCompEvents.Clear();
                }
            }
        }

        private void SendStoredOnSelected()
        {
            lock (stateLock)
            {
                if (storedOnSelected == null)
                {
                    return;
                }

                FSLogger.DebugC("ResourceSetCpuInheritance: %s1", s1: stubAppID);

                Resource.ResourceSetCpuInheritance(0, stubAppID, 500);

                SendToBP(storedOnSelected, IPCEvent.OnSelected.ToString());

                // The stored bundle belongs to this class and is disposed once sent, which leaves
                // the slot empty for the next offline selection.
                storedOnSelected.Dispose();
                storedOnSelected = null;
            }
        }

        private void SendStoredOnMenuSelected()
        {
            lock (stateLock)
            {
                if (storedOnMenuSelected == null)
                {
                    return;
                }

                FSLogger.DebugC("ResourceSetCpuInheritance: %s1", s1: stubAppID);

                Resource.ResourceSetCpuInheritance(0, stubAppID, 500);

                SendToBP(storedOnMenuSelected, IPCEvent.OnMenuSelected.ToString());

                storedOnMenuSelected.Dispose();
                storedOnMenuSelected = null;
            }
        }

        private void OnConnected(object sender, EventArgs e)
        {
            FSLogger.DebugC("DGP IPCProxy OnConnected %s1", s1: stubAppID);

            lock (stateLock)
            {
                // Marked Connected before the flush, so new calls to CheckAndTryConnect return
                // true and send directly instead of parking.
                state = State.Connected;
            }

            // Flush order: BPI events, then OnSelected, then OnMenuSelected, then the batched
            // composition events.
            SendStoredBPIEvents();
            SendStoredOnSelected();
            SendStoredOnMenuSelected();
            SendStoredCompEvents();
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            FSLogger.DebugC("DGP IPCProxy OnDisconnected %s1", s1: stubAppID);

            lock (stateLock)
            {
                state = State.Disconnected;
            }

            // Clears the composition data held for this app. No reconnect starts here; the next
            // send triggers one.
            Singleton<CompEventHandler>.GetInstance().Clear(stubAppID);
        }

        private void OnRejected(object sender, EventArgs e)
        {
            FSLogger.ErrorC("DGP IPCProxy OnRejected %s1", s1: stubAppID);

            bool needCheck = false;

            lock (stateLock)
            {
                // A rejection before the link was up retries at once. A rejection of an
                // established link only marks it down.
                if (state != State.Connected)
                {
                    needCheck = true;
                }

                state = State.Disconnected;
            }

            if (needCheck)
            {
                CheckAndTryConnect();
            }
        }

        private void Dispose()
        {
            if (proxy != null)
            {
                // Handlers are removed before disposal so that events from the old proxy cannot
                // reach this instance.
                proxy.Connected -= OnConnected;
                proxy.Disconnected -= OnDisconnected;
                proxy.Rejected -= OnRejected;

                proxy.Dispose();
            }

            proxy = null;
        }

        //
        // Event storage class
        //

        //
        // Stored BPI Event
        //

        private class StoredBPIEvent
        {
            public string type = "";
            public Bundle bundle = null;

            public StoredBPIEvent(string type, Bundle bundle)
            {
                this.type = type;

                // A null bundle leaves the field null, and SendStoredBPIEvents then passes null to
                // SendToBP for this event.
                if (bundle != null)
                {
                    this.bundle = new Bundle(bundle.SafeBundleHandle);
                }
            }
        }

        //
        // Composition event
        // uid: Server UID for composition
        //
        private class StoredCompEvent
        {
            /// <summary>
            /// These public fields are the values JsonConvert writes, under the names type and UID.
            /// </summary>
            public string type = "";
            public string UID = "";

            public StoredCompEvent(string type, string UID)
            {
                this.type = type;
                this.UID = UID;
            }
        }

    }
}
