/*
 * Holds a single shared IPC connection to the "LifestylePort" port of the CSFS application and
 * sends function IDs over it. Connect replaces any existing proxy, subscribes to its connection
 * events and starts connecting. SendSync sends directly when connected. Otherwise it queues a job
 * that repeats the send and tries to connect, and OnConnected replays the queued jobs once the
 * link is up. lockObj guards every use of the proxy, while isConnected is driven by the connection
 * events and IPC failures.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.RPCPort;
using CoProxy = Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy.Proxy;
using System.Collections.Concurrent;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class LifestyleProxy
    {
        /// <summary>
        /// The private constructor makes this the only instance.
        /// </summary>
        public static LifestyleProxy Instance { get; } = new LifestyleProxy();
        private CoProxy proxy;
        private const string Port = "LifestylePort";
        private bool isConnected = false;
        private readonly object lockObj = new object();
        /// <summary>
        /// Holds sends deferred while disconnected. Each job calls SendSync again, so it queues
        /// itself anew if the link drops during replay.
        /// </summary>
        private ConcurrentQueue<Action> jobQueue = new ConcurrentQueue<Action>();

        private LifestyleProxy()
        {
        }

        public void Connect()
        {
            ArtLog.E("+");

            // Calling Connect while already connected keeps the existing proxy.
            if (isConnected)
            {
                ArtLog.I("Already connected");
                return;
            }

            // Tearing down first removes the old event handlers and clears the queue, which also
            // discards any sends queued before this Connect.
            Dispose();

            lock (lockObj)
            {
                ArtLog.E("++");
                proxy = new CoProxy(Config.Define.ApplicationID.CSFSApp, Port);
                proxy.Connected += OnConnected;
                proxy.Disconnected += OnDisconnected;
                proxy.Rejected += OnRejected;
                TryConnect();
            }
        }

        /// <summary>
        /// Unsubscribes and disposes the proxy under the lock, then drops all pending jobs. Calling
        /// it when no proxy exists does nothing.
        /// </summary>
        public void Dispose()
        {
            lock (lockObj)
            {
                if (proxy == null)
                {
                    return;
                }

                ArtLog.E("Dispose");
                proxy.Connected -= OnConnected;
                proxy.Disconnected -= OnDisconnected;
                proxy.Rejected -= OnRejected;
                proxy.Dispose();
                proxy = null;
                isConnected = false;
            }

            ClearQueue();
        }

        public void SendSync(string functionID)
        {
            ArtLog.I($"Send [{functionID}] IPC Connected? {isConnected}");
            if (isConnected == false )
            {
                jobQueue.Enqueue(() =>
                {
                    ArtLog.D("Dequeue [" + functionID + "]");
                    SendSync(functionID);
                });
                // The connection attempt is asynchronous; the queued job runs from OnConnected.
                TryConnect();
                return;
            }
            try
            {
                lock (lockObj)
                {
                    // The reply is disposed right away and never read.
                    using (var result = proxy.SendSync(functionID, null))
                    {
                    }
                }
            }
            catch (InvalidIOException e)
            {
                ArtLog.I("Exception message : " + e.Message);
                isConnected = false;
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString());
            }
        }

        /// <summary>
        /// Any exception during the connect attempt also clears the queue, dropping every pending
        /// send.
        /// </summary>
        private void TryConnect()
        {
            try
            {
                lock (lockObj)
                {
                    ArtLog.E("Try to connect");
                    proxy.Connect();
                }
            }
            catch (Exception e)
            {
                ArtLog.D(e.ToString());
                ClearQueue();
            }
        }

        private void OnConnected(object sender, EventArgs e)
        {
            ArtLog.E("Connected");
            isConnected = true;

            // Replay stops if the link drops during the loop, and the remaining jobs wait for the
            // next successful connection.
            while(isConnected && !jobQueue.IsEmpty)
            {
                if (jobQueue.TryDequeue(out Action action))
                {
                    action.Invoke();
                }
            }
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            ArtLog.E("Disconnected");
            isConnected = false;
        }

        private void OnRejected(object sender, EventArgs e)
        {
            ArtLog.I("Rejected");
        }

        /// <summary>
        /// Removes every pending job without running it.
        /// </summary>
        private void ClearQueue()
        {
            while (!jobQueue.IsEmpty)
            {
                jobQueue.TryDequeue(out _);
            }
        }
    }
}
