/*
 * Keeps one OCFConnection per channel name in the inherited dicConnectionList, creating it the
 * first time a handler registers for that channel, and adds or removes listeners on it under the
 * dictionary lock. Each OCFConnection subscribes to the IotThingStatus config key when built and
 * opens its IoT server channel once that status is 1, either right away or later through OnChange.
 * Data arriving on the channel is passed to every listener whose weak reference is still alive,
 * one FSEventManager.Send call per listener. Send writes strings straight to the same channel.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.IoT.Server;

using IoTServer = Tizen.TV.Service.IoT.Server;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class OCFConnectionControl : MobileConnectionControlBase
    {
        public OCFConnectionControl()
        {
        }

        ~OCFConnectionControl()
        {
        }

        /// <summary>
        /// Creation and lookup share one lock, so two concurrent registrations for a new channel
        /// get the same OCFConnection. The constructor runs Load, and therefore possibly
        /// InitServer, while the lock is held. eventName is ignored, and the result is whatever
        /// AddListener returns.
        /// </summary>
        public override bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            FSLogger.InfoC();

            OCFConnection ocfConnection = null;
            lock (dicConnectionList)
            {
                if (!dicConnectionList.ContainsKey(channelName))
                {
                    ocfConnection = new OCFConnection(channelName);
                    dicConnectionList.Add(channelName, ocfConnection);
                }

                // The entry is read back whether it was just added or already existed.
                ocfConnection = (OCFConnection)dicConnectionList[channelName];

                return ocfConnection.AddListener(handler);
            }
        }

        /// <summary>
        /// Returns false when no handler was ever registered for the channel. The connection stays
        /// in the dictionary even after its last listener is removed.
        /// </summary>
        public override bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            FSLogger.InfoC();
            lock (dicConnectionList)
            {
                if (!dicConnectionList.ContainsKey(channelName))
                {
                    FSLogger.ErrorC("IoTConnectionControl don't have %s1 connection", channelName);
                    return false;
                }
                OCFConnection ocfConnection = (OCFConnection)dicConnectionList[channelName];

                return ocfConnection.RemoveListener(handler);
            }
        }
        internal class OCFConnection : MobileConnectionBase, IConfigIntListener
        {
            public string ChannelName { get; private set; } = null;
            /// <summary>
            /// Guards InitServer so the channel handlers are attached only once, however often the
            /// status turns to 1.
            /// </summary>
            bool initialized = false;
            IoTServer.IServer ocfServer;
            IoTServer.IChannel ocfChannel;

            public OCFConnection(string channelName)
            {
                ChannelName = channelName;
                Load();
            }

            /// <summary>
            /// The listener is registered before the current value is read. A change that lands
            /// between the two calls can therefore still reach OnChange, and the initialized flag
            /// absorbs a second InitServer call.
            /// </summary>
            public void Load()
            {
                FSLogger.ErrorC("%s1 Load", ChannelName);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.IotThingStatus, this);
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IotThingStatus, out int iotThingStatus);
                // Any value other than 1 leaves the channel closed until OnChange later reports 1.
                if (iotThingStatus == 1)
                {
                    InitServer();
                }
                else
                {
                    FSLogger.ErrorC("iot server is not ready.");
                }
            }

            private void InitServer()
            {
                FSLogger.ErrorC("InitServer for %s1", ChannelName);
                if (initialized)
                {
                    FSLogger.ErrorC("already initialized");
                    return;
                }

                // Any failure leaves initialized false, so the next status change to 1 tries
                // again.
                try
                {
                    ocfServer = IoTServer.ServerFactory.Create();
                    if (ocfServer == null)
                    {
                        throw new Exception("server is null");
                    }

                    ocfChannel = ocfServer.Channel(ChannelName);
                    if (ocfChannel == null)
                    {
                        throw new Exception("channel is null");
                    }

                    ocfChannel.OnReceived += OnReceivedByChannel;

                    // This handler only logs the new connection state as T or F.
                    ocfChannel.OnConnectionChanged += (obj, args) =>
                    {
                        FSLogger.ErrorC("OnConnectionChanged  : %s1", (args.Data) ? "T" : "F");
                    };

                    initialized = true;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    initialized = false;
                }
                
            }

            /// <summary>
            /// Only a change of IotThingStatus to 1 has an effect. A later change away from 1 does
            /// not close the channel.
            /// </summary>
            public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
            {
                FSLogger.InfoC("Config Changed : key[%s1] value[%d1]", changedValue, FSLogger.GetEnumName(key));

                switch (key)
                {
                    case FSConfigAdapter.IntKey.IotThingStatus:
                        if (changedValue == 1)
                        {
                            InitServer();
                        }
                        break;
                    default:
                        break;
                }
            }


            /// <summary>
            /// Before InitServer has succeeded ocfChannel is null, so the call throws, the
            /// exception is caught, and the method returns false. eventData is ignored.
            /// </summary>
            public override bool Send(string sendData, string eventData = null)
            {
                try
                {
                    FSLogger.DebugC("Send: %s1", sendData);
                    ocfChannel.Send(sendData);
                }
                catch(Exception e)
                {
                    FSLogger.Error(e, "Send");
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Exceptions from notifying listeners are logged here and are not passed back to the
            /// channel that raised the event.
            /// </summary>
            void OnReceivedByChannel(object sender, ReceivedDataEventArgs e)
            {
                FSLogger.DebugC();
                try
                {
                    FSLogger.ErrorC("Channel_OnReceived: %s1", e.Data);
                    NotifyOCFConnectionEvent(e.Data);
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                }
            }

            /// <summary>
            /// Live listeners are copied under the lock, and the callbacks run only after the lock
            /// is released. Dead weak references are skipped but are not removed from
            /// listConnection.
            /// </summary>
            void NotifyOCFConnectionEvent(string data)
            {
                List<IMobileConnectionListner> listenerList = new List<IMobileConnectionListner>();

                lock (listConnection)
                {
                    foreach (WeakReference<IMobileConnectionListner> weakRef in listConnection)
                    {
                        weakRef.TryGetTarget(out IMobileConnectionListner listener);
                        if (listener != null)
                        {
                            listenerList.Add(listener);
                        }
                    }
                }

                foreach (IMobileConnectionListner listener in listenerList)
                {
                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object o) =>
                    {
                        // Every listener receives the type OCF, this connection's channel name and
                        // the received string unchanged.
                        listener.OnMobileConnectionEvent(MobileConnectionType.OCF, ChannelName, data);
                    }));
                }
            }
        }
    }
}
