/*
 * Keeps one MSF channel connection per channel name and fans incoming channel messages out to
 * registered listeners. The outer control lazily creates an MSFConnection for a channel on first
 * registration and forwards listener add and remove calls to it. Each connection retries
 * initialization in the background until the local service is found and the channel connects.
 * Events registered before that point are queued and subscribed once the channel exists. Received
 * messages are turned into a small JSON string and dispatched to each live listener through the
 * event manager at low priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Common
{
#pragma warning disable CS1591

    internal class MSFConnectionControl : MobileConnectionControlBase
    {
        public MSFConnectionControl()

        {
        }

        ~MSFConnectionControl()
        {
        }

        /// <summary>
        /// Creates the channel's connection on first use and then adds the handler to it, all under
        /// the shared dictionary lock so two callers for the same new channel end up with one
        /// connection. Connections are never removed from the dictionary here, so later
        /// registrations for that channel reuse the same instance. The result is AddListener's
        /// result.
        /// </summary>
        public override bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName,
                                              string eventName = null)
        {
            MSFConnection msfConnection = null;

            lock (dicConnectionList)
            {
                if (!dicConnectionList.ContainsKey(channelName))
                {
                    msfConnection = new MSFConnection(channelName);
                    dicConnectionList.Add(channelName, msfConnection);
                }
                msfConnection = (MSFConnection)dicConnectionList[channelName];
                return msfConnection.AddListener(handler, eventName);
            }
        }

        /// <summary>
        /// Returns false only when no connection exists for the channel; otherwise the result is
        /// RemoveListener's, which is true even when the handler or event was not found.
        /// </summary>
        public override bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName,
                                                        string eventName = null)
        {
            lock (dicConnectionList)
            {
                if (!dicConnectionList.ContainsKey(channelName))
                {
                    FSLogger.ErrorC("MSFConnectionControl don't have %s1 connection", channelName);
                    return false;
                }

                var msfConnection = (MSFConnection)dicConnectionList[channelName];
                return msfConnection.RemoveListener(handler, eventName);
            }
        }

        /// <summary>
        /// One channel's subscription state. dicRegisteredEvent maps an event name to weakly held
        /// listeners, and delayedRegisterEventList holds event names that still need a channel
        /// subscription because the channel did not exist yet. isInitialized is volatile because
        /// the retry task writes it and other threads read it.
        /// </summary>
        internal class MSFConnection : MobileConnectionBase
        {
            public string ChannelName { get; private set; }

            SmartView.Service connectedService = null;
            SmartView.Channel msfChannel = null;

            Dictionary<string, List<WeakReference<IMobileConnectionListner>>> dicRegisteredEvent = new Dictionary<string, List<WeakReference<IMobileConnectionListner>>>();
            List<String> delayedRegisterEventList = new List<String>();

            volatile bool isInitialized = false;

            public MSFConnection(string channelName)
            {
                ChannelName = channelName;

                FSLogger.ErrorC("constructor");

                // Runs initialization off the constructor's thread so that creating a connection
                // never blocks. Each pass waits 2 s and then Initialize may block up to 10 s, so
                // attempts are spaced between about 2 and 12 seconds apart until the callback sets
                // isInitialized.
                Task.Run(async () =>
                {
                    FSLogger.ErrorC("Create Timer");

                    while (!isInitialized)
                    {
                        await Task.Delay(2000).ConfigureAwait(false);
                        Initialize();
                    }

                    FSLogger.ErrorC("end init task");
                });
            }

            /// <summary>
            /// On finalization, and only if a channel exists and is connected, sets an error
            /// logger, disconnects, and drops every message listener on the channel.
            /// </summary>
            ~MSFConnection()
            {
                FSLogger.InfoC("ReleaseInstance start");

                if (msfChannel != null && msfChannel.IsConnected())
                {

                    msfChannel.SetOnErrorListener((SmartView.Error er) =>
                    {
                        if (er != null)
                        {
                            FSLogger.ErrorC("Error while SetOnErrorListener. Error Name[%s1] Message[%s2]",
                                            er.Name, er.Message);
                        }
                    });

                    msfChannel.Disconnect((SmartView.Client client, SmartView.Error er) =>
                    {
                        if (er != null)
                        {
                            FSLogger.ErrorC("Error while disconnect. Error Name[%s1] Message[%s2]",
                                            er.Name, er.Message);
                        }
                    });

                    msfChannel.RemoveOnMessageListeners();
                }

                FSLogger.InfoC("ReleaseInstance end");
            }

            /// <summary>
            /// Requests the local service and blocks until its callback finishes or 10 seconds
            /// pass. Success is recorded only in the callback; this method itself returns nothing,
            /// and the constructor's loop keeps calling it while isInitialized is false.
            /// </summary>
            private void Initialize()
            {
                FSLogger.ErrorC("Initialize");

                var block = new global::System.Threading.ManualResetEvent(false);

                try
                {
                    SmartView.Service.GetLocal((SmartView.Service services, SmartView.Error er) =>
                        {
                            if (er == null)
                            {
                                FSLogger.ErrorC(" T.V local Service Invoked");
                                connectedService = services;

                                // Connect subscribes and removes the queued events it sees. The
                                // loop below then picks up any that AddListener queued after that
                                // point.
                                Connect();

                                FSLogger.ErrorC("T.V local Service Invoked DONE");

                                // This is set only after Connect returns, under the delayed list
                                // lock. Events delayed after Connect drained the list are
                                // subscribed here.
                                lock (delayedRegisterEventList)
                                {
                                    foreach (string event_name in delayedRegisterEventList)
                                    {
                                        msfChannel.AddOnMessageListener(event_name, MSFMessageListener);
                                    }
                                    delayedRegisterEventList.Clear();
                                    isInitialized = true;
                                }
                            }
                            else
                            {
                                FSLogger.ErrorC(" msf init error %d1 %s1 %s2", er.Code, er.Name, er.Message);
                            }

                            // The null-conditional skips Set when the callback arrives after the
                            // wait below has ended and the reference has been cleared.
                            block?.Set();
                        }
                    );
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC("failed to init :  %s1", ex.Message);

                    // Releases the wait at once when GetLocal throws, so this attempt ends without
                    // the 10-second timeout.
                    block.Set();
                }

                FSLogger.ErrorC("WAIT...");


                // Waits at most 10 000 ms. On timeout the event is disposed and the field cleared
                // while a late callback may still run.
                block.WaitOne(10000);
                block.Dispose();
                block = null;

                FSLogger.ErrorC("end");
            }

            /// <summary>
            /// Creates the channel object for ChannelName from the service found by Initialize. If
            /// the channel is not yet connected, it subscribes queued events before calling
            /// Connect, so that messages arriving right after connecting already have a listener.
            /// </summary>
            void Connect()
            {
                FSLogger.ErrorC("start");

                msfChannel = connectedService.CreateChannel(ChannelName);


                if (msfChannel.IsConnected() == false)
                {
                    lock (delayedRegisterEventList)
                    {
                        // for safe lock
                        var removeItem = new List<string>();

                        if (delayedRegisterEventList.Count > 0)
                        {
                            foreach (string event_name in delayedRegisterEventList)
                            {
                                FSLogger.ErrorC("AddOnMessageListener: %s1", event_name);
                                msfChannel.AddOnMessageListener(event_name, MSFMessageListener);
                                removeItem.Add(event_name);
                            }
                        }

                        foreach (var delItem in removeItem)
                        {
                            delayedRegisterEventList.Remove(delItem);
                        }


                    }

                    msfChannel.Connect();
                }
                else
                {
                    FSLogger.ErrorC("already connected!");
                }

                FSLogger.InfoC("Connect success");
            }


            /// <summary>
            /// Null messages and null data are turned into exceptions so that they are logged and
            /// never reach NotifyMSFConnectionEvent, which reads both fields.
            /// </summary>
            private void MSFMessageListener(SmartView.Message message)
            {
                try
                {
                    if (message == null)
                    {
                        throw new Exception("Message Received with null");
                    }
                    if (message.Data == null)
                    {
                        throw new Exception("Message Data Received with null");
                    }
                    NotifyMSFConnectionEvent(message);
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }

            // internal
            internal bool AddListener(IMobileConnectionListner handler, string eventName)
            {
                try
                {

                    FSLogger.DebugC("AddListener");

                    lock (dicRegisteredEvent)
                    {
                        if (dicRegisteredEvent.ContainsKey(eventName) == false)
                        {
                            FSLogger.InfoC("[New Event] AddOnMessageListener: %s1", eventName);

                            if (!isInitialized)
                            {
                                FSLogger.ErrorC("Channel is not initialized.");

                                // isInitialized is checked again under the queue lock, because
                                // Initialize sets it under that same lock after draining the
                                // queue. Without this check, a name queued just after the drain
                                // would never be subscribed.
                                lock (delayedRegisterEventList)
                                {
                                    if (isInitialized)
                                    {
                                        msfChannel.AddOnMessageListener(eventName, MSFMessageListener);
                                    }
                                    else if (!delayedRegisterEventList.Contains(eventName))
                                    {
                                        FSLogger.ErrorC("%s1 be registered after initialize", eventName);
                                        delayedRegisterEventList.Add(eventName);
                                    }
                                }
                            }
                            else
                            {
                                msfChannel.AddOnMessageListener(eventName, MSFMessageListener);
                            }

                            var list = new List<WeakReference<IMobileConnectionListner>>();
                            list.Add(new WeakReference<IMobileConnectionListner>(handler));
                            dicRegisteredEvent.Add(eventName, list);
                        }
                        else
                        {
                            FSLogger.InfoC("Already added event: %s1", eventName);
                            dicRegisteredEvent[eventName].Add(new WeakReference<IMobileConnectionListner>(handler));
                        }
                    }

                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                    return false;
                }

                return true;
            }

            // internal
            internal bool RemoveListener(IMobileConnectionListner handler, string eventName)
            {
                try
                {
                    FSLogger.DebugC("RemoveListener");


                    lock (dicRegisteredEvent)
                    {
                        if (dicRegisteredEvent.ContainsKey(eventName))
                        {
                            dicRegisteredEvent[eventName].RemoveAll(item => { IMobileConnectionListner target; return item.TryGetTarget(out target) && target == handler; });
                            if (dicRegisteredEvent[eventName].Count == 0)
                            {
                                lock (delayedRegisterEventList)
                                {
                                    if (!delayedRegisterEventList.Contains(eventName))
                                    {
                                        FSLogger.DebugC("RemoveOnMessageListeners: %s1", eventName);
                                        msfChannel.RemoveOnMessageListeners(eventName);
                                    }
                                    else
                                    {
                                        FSLogger.DebugC("Remove delayedRegisterEventList:  %s1", eventName);
                                        delayedRegisterEventList.Remove(eventName);
                                    }
                                }
                                dicRegisteredEvent.Remove(eventName);
                            }
                        }
                        else
                        {
                            FSLogger.ErrorC("%s1 event was not registered!", eventName);
                        }
                    }

                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return true;
            }

            /// <summary>
            /// Publishes the data under eventName to the "all" target. It returns false before
            /// initialization, for a null event name or on an exception. If the channel has
            /// dropped, it calls Connect first and then publishes without waiting for the
            /// connection.
            /// </summary>
            public override bool Send(string sendData, string eventName)
            {
                try
                {
                    FSLogger.InfoC("data = %s1", sendData);

                    if (isInitialized == false || msfChannel == null)
                    {
                        FSLogger.ErrorC("not initialized yet");
                        return false;
                    }

                    if (msfChannel.IsConnected() == false)
                    {
                        FSLogger.ErrorC("Channel is not connected");
                        msfChannel.Connect();
                    }

                    if (eventName == null)
                    {
                        FSLogger.ErrorC("eventName is null");
                        return false;
                    }

                    msfChannel.Publish(eventName, sendData, "all");
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                    return false;
                }

                return true;
            }

            void NotifyMSFConnectionEvent(SmartView.Message message)
            {
                try
                {
                    // Live listeners are copied under the lock and called after it is released, so
                    // a listener can register or unregister without deadlocking on
                    // dicRegisteredEvent. An event name with no entry makes the indexer throw
                    // KeyNotFoundException, which the catch below logs.
                    var eventListeners = new List<IMobileConnectionListner>();
                    lock (dicRegisteredEvent)
                    {
                        foreach (var handler in dicRegisteredEvent[message.EventName])
                        {
                            IMobileConnectionListner item;
                            handler.TryGetTarget(out item);
                            if (item != null)
                                eventListeners.Add(item);
                        }
                    }

                    // For event "play" with data 5, listeners receive
                    // {"EventName":"play","Data":"5"}; Data is always the string form of
                    // message.Data.
                    JObject jsonData = new JObject
                    {
                        ["EventName"] = message.EventName,
                        ["Data"] = message.Data.ToString()
                    };

                    foreach (var item in eventListeners)
                    {
                        // Each listener is called on the event manager at low priority rather than
                        // on the channel's message thread, with the channel name and the JSON
                        // text.
                        FSEventManager.Send(
                            (FSEventManager.Object o) => { item.OnMobileConnectionEvent(MobileConnectionType.MSF, ChannelName, jsonData.ToString()); },
                            null, FSEventManager.Priority.Low);
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }

        }
    }

#pragma warning restore CS1591
}
