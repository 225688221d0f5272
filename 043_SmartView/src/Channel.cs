using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Tizen.Security;

namespace SmartView
{
    /// <summary>
    /// @brief A class that represents a channel for communication between a TV and other apps or devices.
    /// </summary>
    /// <remarks>
    /// @version 5.5
    /// </remarks>
    public class Channel
    {
        private const String LogTag = "smartviewsdk-api";
        private const String TAG = "Channel";

        private const String ROUTE = "channels";
        private const String ERROR_EVENT = "ms.error";
        private const String CONNECT_EVENT = "ms.channel.connect";
        private const String DISCONNECT_EVENT = "ms.channel.disconnect";
        private const String CLIENT_CONNECT_EVENT = "ms.channel.clientConnect";
        private const String CLIENT_DISCONNECT_EVENT = "ms.channel.clientDisconnect";
        private const String READY_EVENT = "ms.channel.ready";
        private const String MULTICAST_PORT = "8001";
        private const String SECURE_PORT = "8002";
        private const String HTTP_PROTOCOL = "ws:";
        private const String HTTPS_PROTOCOL = "wss:";
        private const String TLS_PROTOCOL = "TLS";
        private static PrivilegeUtil privTest = new PrivilegeUtil();
        /// <summary>   
        /// @brief	Represents the method that will handle OnClientResult.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public delegate void OnClientResultListener(Client result);

        /// <summary>   
        /// @brief A delegate that represents a callback method that handles OnClientResult of the channel connection event.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public OnClientResultListener OnConnect;

        /// <summary>   
        /// @brief A delegate that represents a callback method that handles OnClientResult of the channel dis-connect event.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public OnClientResultListener OnDisconnect;

        /// <summary>   
        /// @brief A delegate that represents a callback method that handles OnClientResult of the OnClientConnect event.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public OnClientResultListener OnClientConnect;

        /// <summary>   
        /// @brief A delegate that represents a callback method that handles OnClientResult of the OnClientDisconnect event.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public OnClientResultListener OnClientDisconnect;

        /// <summary>   
        /// @brief A delegate that represents a callback method that handles Error.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public OnErrorHandler OnError;

        /// <summary>
        /// @brief Gets a `Service`  object associated with the channel.
        /// </summary>
        /// <returns>A `Service` objects</returns>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public Service Service  { get; }

        /// <summary>
        /// @brief Gets a string identifier of the channel.
        /// </summary>
        /// <returns>A string identifier of the channel</returns>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public String Id  { get; }

        /// <summary>
        /// @brief Gets `Clientlist`  object by the channel.
        /// </summary>
        /// <returns>A `Clientlist` objects</returns>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public Clients Clientlist  { get; }

        /// <summary>
        /// @brief Gets a Boolean value that determines whether the Connect event needs to be notified.
        /// </summary>
        /// <returns>True if the `Connect`  event will be notified; false or otherwise</returns>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        protected Boolean Notify { get; set; } = true;

        /// <summary>
        /// @brief Sets a value that determines whether the debug logging is in progress.
        /// </summary>
        /// <param name="value"> A Boolean value that specifies the debug logging</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public Boolean Debug { get; set; } = false;
        protected Boolean Connected;
        protected ProxyWebSocket WebSocketHandle = null;
        private ProxyInternalCallbackClass[] InternalCallbacks = new ProxyInternalCallbackClass[4]; //CallbackCount = 4

        private Boolean Disconnecting = false;
        private Boolean SecurityMode = false;
        private OnResultHandler<Client> ConnectResultHandler = null;
        private class ProxyInternalCallbackClass
        {
            public ProxyInternalCallback Callback { get; set; }
            public Object Data { get; set; }

            public ProxyInternalCallbackClass()
            {
            }
        }
        private class ChannelConnectionHandler
        {
            private const String PING = "channel.ping";
            private const String PONG = "pong";
            private const String LIBVERSION_CHECK = "msfVersion2";

            /*
            ///
            /// @brief Gets a Integer value that determines PingTimeout the Ping is not received in `Timeout`.
            /// @returns A Ping Timeout value in milliseconds of an interface
            /// @remarks
            /// @version 5.5
            /// @res 15sec
            ///
            */
            /// @property
            public int PingTimeout { get; set; } = 15 * 1000;

            private long lastPingReceived = 0;
            private System.Timers.Timer taskTimer;
            private Boolean  Running { get; set; } = false;

            private int numPings;
            private long StartTime;
            private long pingSent;
            private double average;
            private long longestRT;
            /// <summary>
            /// Connection handler used check pool/connection with the target.
            /// </summary>
            /// <param name="channel"> worker API for Smartview class .</param>
            public ChannelConnectionHandler(Channel channel)
            {
            }

            private void PingCheck(Object sender, ElapsedEventArgs e)
            {
                long now = GetTime();
                Tizen.Log.Info(LogTag, "ResetLastPingReceived: " + lastPingReceived, "Channel.cs", "PingCheck", 484);
                Tizen.Log.Info(LogTag, "now: " + now, "Channel.cs", "PingCheck", 485);
                if (now > (lastPingReceived + PingTimeout)) {
                    Tizen.Log.Info(LogTag, "Ping not received in " + PingTimeout + " ms", "Channel.cs" , "PingCheck", 490);
                } else {
                    pingSent = GetTime();
                }
            }

            public static long GetTime()
            {
                DateTime epoch = new DateTime(1970, 1, 1);

                return (long) ((DateTime.Now.ToUniversalTime() - epoch).TotalMilliseconds + 0.5);
            }

            public void ResetLastPingReceived()
            {
                lastPingReceived = GetTime();
                Tizen.Log.Info(LogTag, "ResetLastPingReceived: " + lastPingReceived, "Channel.cs", "ResetLastPingReceived", 514);
            }

            public void StopPing()
            {
                if (taskTimer != null) {
                    taskTimer.Stop();
                    taskTimer = null;
                }
                Running = false;
            }
            private void CalculateAverageRT()
            {
                long rt = lastPingReceived - pingSent;

                if (rt > longestRT) {
                    longestRT = rt;
                }

                average = ((numPings++ * average) + rt) / numPings;

                Tizen.Log.Debug(LogTag, "num pings: " + numPings + ", average round-trip: " + average
                    + ", last round-trip: " + rt + ", longest round-trip: " + longestRT
                    , "Channel.cs", "CalculateAverageRT", 543);
            }
            public void StartPing()
            {
                long frequency = 5 * 1000 /* 5sec timer first loop*/;

                if (Running) return;

                StopPing();

                Running = true;

                numPings = 0;
                average = 0;
                longestRT = 0;
                Task.Delay(300);

                StartTime = GetTime();
                pingSent = StartTime;

                taskTimer = new System.Timers.Timer { AutoReset = true, Interval = frequency };
                taskTimer.Elapsed += PingCheck;
                taskTimer.Start();
              }
        }

        /// <summary>
        /// @brief Initializes a new instance of the `Channel` class with the specified service object and ID.
        /// </summary>
        /// <param name="service">A service to which the channel belongs</param>
        /// <param name="id">An identifier of the channel</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public Channel(Service service, String id)
        {
            try
            {
                Tizen.Log.Fatal(LogTag, "Channel constructor", "Channel.cs", ".ctor", 399);
                privTest.PrivilegeChecker();
                this.Service = service;
                Id = id;
                Clientlist = new Clients(this);

                return;

            }
            catch (MethodAccessException exc)
            {
               Tizen.Log.Fatal(LogTag, "MethodAccessException , Access Denied for Method", "Channel.cs", ".ctor", 408);
               throw exc;
            }
            catch (Exception ex)
            {
               Tizen.Log.Info(LogTag, "Exception Occurs : On Channel Object", "Channel.cs", ".ctor", 413);
            }

        }

        /// @cond PRIVATE
        public static Channel Create(Service service, String uri)
        {
            try
            {
                Tizen.Log.Info(LogTag, "Here service is create ", "Channel.cs", "Create", 586);
                if (service == null || uri == null)
                {
                    Tizen.Log.Info(LogTag, "Exception", "Channel.cs", "Create", 590);
                    throw new NullReferenceException();
                }
                else
                {
                    Tizen.Log.Info(LogTag, "Making new channel", "Channel.cs", "Create", 593);
                    return new Channel(service, uri);
                }
            }
            catch (MethodAccessException exc)
            {
               Tizen.Log.Fatal(LogTag, "MethodAccessException , Access Denied for Method", "Channel.cs", "Create", 598);
               throw exc;
            }
            catch (Exception ex)
            {
               Tizen.Log.Info(LogTag, "Exception Occurs : On Channel Object", "Channel.cs", "Create", 603);
            }
            return null;
        }

        ///
        /// <summary>
        /// @brief  Determines whether the channel is open.
        /// @returns True if the channel  is open; false or otherwise
        /// @remarks
        /// @version 5.5
        /// </summary>
        protected Boolean IsWebSocketOpen()
        {
            Tizen.Log.Info(LogTag,String.Format("In IsWebSocketOpen(),, WebSocketsState: {0}  ID {1}" ,  WebSocketHandle?.WebSocket?.State , Id) , "Channel.cs", "IsWebSocketOpen", 616);
            if (WebSocketHandle != null && ((WebSocketHandle?.WebSocket?.State) == WebSocketState.Open))
            {
                Tizen.Log.Info(LogTag, "IsWebSocketOpen: returning true End", "Channel.cs" , "IsWebSocketOpen", 619);
                return true;
            }
            else
            {
                Tizen.Log.Info(LogTag, "IsWebSocketOpen : returning false end","Channel.cs" ,"IsWebSocketOpen", 623);
                return false;
            }
        }
        /// <summary>
        /// @brief  Determines whether the channel is connected.
        /// @returns True if the channel  is connected; false or otherwise
        /// @remarks
        /// @version 5.5
        /// </summary>
        public virtual Boolean IsConnected()
        {
            Tizen.Log.Fatal(LogTag, "Channel is not   web", "Channel.cs", "IsConnected", 634);
            return IsWebSocketOpen();
        }

        ///
        /// <summary>
        ///  returns the websocketURL info
        /// @returns channel url
        /// @remarks
        /// </summary>
        protected Uri GetChannelUri(Dictionary<String, String> queryParams)
        {
            Tizen.Log.Info(LogTag, "GetChannelUri called", "Channel.cs", "GetChannelUri", 652);
            #pragma warning disable CA1408
            UriBuilder builder = new UriBuilder(Service.Uri);
            #pragma warning restore CA1408
            builder.Scheme = builder.Scheme.Equals("http") ? "ws" : "wss";
            builder.Path += "channels/" + Id;

            if (queryParams != null)
            {
                foreach (String key in queryParams.Keys)
                {
                    String q = builder.Query;
                    if (q != null && q.Length > 1)
                    {
                        q += "&";
                    }

                    q += key + "=" + queryParams[key];
                    builder.Query = q;
                }
            }

            if (SecurityMode)
            {
                Tizen.Log.Info(LogTag, "Secure mode enable", "Channel.cs", "GetChannelUri", 672);
                builder.Scheme = HTTPS_PROTOCOL;
                builder.Port = 8002;
            }

            Tizen.Log.Info(LogTag, "GetChannelUri End", "Channel.cs", "GetChannelUri", 677);
            return builder.Uri;
        }


        /// <summary>
        /// @brief Connects to the channel.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Connect()
        {
            Connect(null);
        }

        /// <summary>
        /// @brief Connects to the channel.
        /// </summary>
        /// <param name="handler">A function that runs when the channel is connected successfully or an error occurs</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Connect(OnResultHandler<Client> handler)
        {
            Connect(null, handler);
        }

        /// @endcond

        /// <summary>
        /// @brief Sets an `OnClientResult` delegate for the Connect event.
        /// </summary>
        /// <param name="onConnectListener">An `OnClientResult` delegate that represents a callback method that handles Connect event of the channel connection</param>
        /// <remarks>
        /// @version 5.5
        /// @see SmartView::Channel::OnClientResult
        /// </remarks>
        public void SetOnConnectListener(OnClientResultListener onConnectListener)
        {
            Tizen.Log.Fatal(LogTag, "SetOnConnectListener [A] ", "Channel.cs", "SetOnConnectListener", 287);
            if (onConnectListener != null)
            {
                this.OnConnect += onConnectListener;
            }
            else if (OnConnect != null)
            {
                foreach (Delegate d in OnConnect.GetInvocationList())
                {
                    this.OnConnect -= (OnClientResultListener)d;
                }
            }
        }

        /// <summary>
        /// @brief Sets an `OnClientResult` delegate for the Dis-Connect event.
        /// </summary>
        /// <param name="onDisconnectListener">An `OnClientResult` delegate that represents a callback method that handles Dis-Connect event of the channel Dis-Connection</param>
        /// <remarks>
        /// @version 5.5
        /// @see SmartView::Channel::OnClientResult
        /// </remarks>
        public void SetOnDisconnectListener(OnClientResultListener onDisconnectListener)
        {
            Tizen.Log.Fatal(LogTag, "SetOnDisconnectListener ", "Channel.cs", "SetOnDisconnectListener", 308);
            if (onDisconnectListener != null)
            {
                this.OnDisconnect += onDisconnectListener;
            }
            else if (OnDisconnect != null)
            {
                foreach (Delegate d in OnDisconnect.GetInvocationList())
                {
                    this.OnDisconnect -= (OnClientResultListener)d;
                }
            }
        }

        /// <summary>
        /// @brief Sets an `OnClientResult` delegate for the OnClientConnect event.
        /// </summary>
        /// <param name="onClientConnectListener">An `OnClientResult` delegate that represents a callback method that handles OnClientConnect event of when remote client receives the connected channel is </param>
        /// <remarks>
        /// @version 5.5
        /// @see SmartView::Channel::OnClientResult
        /// </remarks>
        public void SetOnClientConnectListener(OnClientResultListener onClientConnectListener)
        {
            Tizen.Log.Fatal(LogTag, "SetOnClientConnectListener ", "Channel.cs", "SetOnClientConnectListener", 328);
            if (onClientConnectListener != null)
            {
                this.OnClientConnect += onClientConnectListener;
            }
            else if (OnClientConnect != null)
            {
                foreach (Delegate d in OnClientConnect.GetInvocationList())
                {
                    this.OnClientConnect -= (OnClientResultListener)d;
                }
            }
        }

        /// <summary>
        /// @brief Sets an `OnClientResult` delegate for the OnClientDisconnect event.
        /// </summary>
        /// <param name="onClientDisconnectListener">An `OnClientResult` delegate that represents a callback method that handles Dis-Connect event of the channel Dis-Connection</param>
        /// <remarks>
        /// @version 5.5
        /// @see SmartView::Channel::OnClientResult
        /// </remarks>
        public void SetOnClientDisconnectListener(OnClientResultListener onClientDisconnectListener)
        {
            Tizen.Log.Fatal(LogTag, "SetOnClientDisconnectListener ", "Channel.cs", "SetOnClientDisconnectListener", 349);
            if (onClientDisconnectListener != null)
            {
                this.OnClientDisconnect += onClientDisconnectListener;
            }
            else if (OnClientDisconnect != null)
            {
                foreach (Delegate d in OnClientDisconnect.GetInvocationList())
                {
                    this.OnClientDisconnect -= (OnClientResultListener)d;
                }
            }
        }
        /// <summary>
        /// @brief Sets an `OnError` delegate for the OnError event.
        /// </summary>
        /// <param name="onErrorListener">An `onError` delegate that represents a callback method that handles Dis-Connect event of the when remote client channel is </param>
        /// <remarks>
        /// @version 5.5
        /// @</remarks>
        public void SetOnErrorListener(OnErrorHandler onErrorListener)
        {
            Tizen.Log.Fatal(LogTag, "SetOnErrorListener ", "Channel.cs", "SetOnErrorListener", 370);
            if (onErrorListener != null)
            {
                this.OnError += onErrorListener;
            }
            else if (OnError != null)
            {
                foreach (Delegate d in OnError.GetInvocationList())
                {
                    this.OnError -= (OnErrorHandler)d;
                }
            }
        }

        // Returns a newly-generated UUID.
        protected String GetUID()
        {
            return Guid.NewGuid().ToString();
        }

        // Returns a callback for a specified UID.
        protected OnResultHandler<Object> GetCallback(String uid)
        {
            if (uid != null)
            {
                OnResultHandler<Object> callback = callbacks[uid];
                callbacks.Remove(uid);
                return callback;
            }
            else
            {
                return null;
            }
        }

        // Registers a callback for a specified UID.
        protected void RegisterCallback(String uid, OnResultHandler<Object> callback)
        {
            if (uid != null && callback != null)
            {
                callbacks.Add(uid, callback);
            }
        }

        private static OnResultHandler<Object> ToObjectHandler(OnResultHandler<Client> handler)
        {
            if (handler == null)
            {
                return null;
            }
            return (obj, error) => handler(obj as Client, error);
        }

        // Handle error
        protected void HandleError(OnResultHandler<Object> callback, Error error)
        {

            Task.Run(() =>
            {
                if (callback != null)
                {
                    callback(null, error);
                }
            });

            if (OnError != null)
            {
                Task.Run(() =>
                {
                    if (OnError != null)
                    {
                        OnError(error);
                    }
                });

            }

        }


        /// <summary>
        /// @brief Connects to the channel.
        /// </summary>
        /// <param name="attributes">Attributes that are delivered when connect to channel is requested</param>
        /// <param name="handler">A function that runs when the channel is connected successfully or an error occurs</param>
        /// <exception cref="Error">An error that occurs when websocket object sets a connection  </exception>
        /// <remarks>
        /// @version 5.5
        /// </remarks>

        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void Connect(Dictionary<String, String> attributes, OnResultHandler<Client> result)
        {
            Task.Run(async () =>
            {
                if (!IsWebSocketOpen())
                {
                    Tizen.Log.Fatal(LogTag, "## ConnectChannel Called ##", "Channel.cs", "Connect", 784);

                    ConnectChannel(attributes, result);

                    await Task.Delay(5000).ConfigureAwait(false);

                    Tizen.Log.Info(LogTag, "[A] WebSocket.State: "+WebSocketHandle?.WebSocket?.State, "Channel.cs", "Connect", 787);

                    if (WebSocketHandle?.WebSocket?.State == WebSocketState.Connecting)
                    {
                        await Task.Delay(4000).ConfigureAwait(false);
                    }

                    if (!IsWebSocketOpen())
                    {
                        WebSocketHandle?.SetDisconnect();
                    }

                    Tizen.Log.Info(LogTag, "[B] WebSocket.State: "+WebSocketHandle?.WebSocket?.State , "Channel.cs", "Connect", 797);

                }
        });
        }
        private void ConnectChannel(Dictionary<String, String> attributes, OnResultHandler<Client> result)
        {
           try
            {



                Uri url = GetChannelUri(attributes);

                Tizen.Log.Info(LogTag, " Connect with secure url [sls]  " + url, "Channel.cs", "ConnectChannel", 807);
                Tizen.Log.Info(LogTag, "[C] WebSocket.State: "+WebSocketHandle?.WebSocket?.State, "Channel.cs", "ConnectChannel", 809);

                if (IsWebSocketOpen())
                {
                    Tizen.Log.Error(LogTag, "Channel already Open", "Channel.cs", "ConnectChannel", 812);
                    HandleError(ToObjectHandler(result), Error.Create("Already Connected"));
                    return;
                }

                if (SecurityMode)
                {
                    ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
                    {
                      Tizen.Log.Info(LogTag, " ServerCertificateValidationCallback to client + server", "Channel.cs", "ConnectChannel", 821);

                      return sslPolicyErrors == SslPolicyErrors.None;
                    };
                }

                ConnectResultHandler = result;
                WebSocketHandle = new ProxyWebSocket(this);
                for (int i = 0; i < 4; i++)
                {
                    InternalCallbacks[i] = new ProxyInternalCallbackClass { Callback = null, Data = null };
                }
                RegisterInternalCallback(ProxyCallbackTypes.ProxyCallbackOnOpen, ProxyCallbackOnOpen, this);
                RegisterInternalCallback(ProxyCallbackTypes.ProxyCallbackOnClose, ProxyCallbackOnClose, this);
                RegisterInternalCallback(ProxyCallbackTypes.ProxyCallbackOnMessage, ProxyCallbackOnMessage, this);

                try
                {
                    bool Connected = Task.Run(() => WebSocketHandle.SetConnectAsync(0, url.ToString())).Result;
                    Tizen.Log.Info(LogTag, string.Format("Variable  : {0}, WebSocket.State : {1}"  , Connected , WebSocketHandle?.WebSocket?.State), "Channel.cs", "ConnectChannel", 849);
                }
                catch (Exception e)
                {
                    Tizen.Log.Info(LogTag, string.Format("Connected exception : {0}, {1}" , e.GetType() , e.Message), "Channel.cs", "ConnectChannel", 853);
                }
                Tizen.Log.Info(LogTag, " webSocket async Open Request", "Channel.cs", "ConnectChannel", 875);
            }
            catch (Exception ex)
            {
                Tizen.Log.Info(LogTag, "Exception: {0}" + ex?.ToString(), "Channel.cs", "ConnectChannel", 879);

                if(ex != null)
                {
                    HandleError(ToObjectHandler(result), Error.Create(ex));
                }
            }
        }
        public void SetDisconnect()
        {
            WebSocketHandle.SetDisconnect();
        }

        private static void ProxyCallbackOnOpen(string str, Object data)
        {
            Tizen.Log.Info(LogTag, "Web Socket opened " , "Channel.cs", "ProxyCallbackOnOpen", 906);
        }

        private static void ProxyCallbackOnClose(string str, Object data)
        {
           Tizen.Log.Fatal(LogTag, "Web Socket Closed", "Channel.cs", "ProxyCallbackOnClose", 926);
        }

        private void ProxyCallbackOnMessage(string str, Object data)
        {
            Tizen.Log.Fatal(LogTag, "str "+str+"  " , "Channel.cs" , "ProxyCallbackOnMessage", 946);
            Tizen.Log.Fatal(LogTag, "Data "+data.ToString(), "Channel.cs", "ProxyCallbackOnMessage", 947);

            try
            {
                Dictionary<string, object> message = JsonSerializer.Deserialize<Dictionary<string, object>>(str);
                if (message != null)
                {
                    object eventName;

                    bool ret = message.TryGetValue("event", out eventName);
                    Tizen.Log.Info(LogTag, "eventName  "+eventName.ToString(), "Channel.cs", "ProxyCallbackOnMessage", 956);
                    if (CONNECT_EVENT.Equals(eventName.ToString()))
                    {
                        OnResultHandler<Client> connectHandler = ConnectResultHandler;
                        ConnectResultHandler = null;
                        HandleConnectmessage(message, connectHandler);
                    }
                    else if (READY_EVENT.Equals(eventName.ToString()))
                    {
                        Tizen.Log.Error(LogTag, "ms.channel.ready consumed", "Channel.cs", "ProxyCallbackOnMessage", 968);
                    }
                    else
                    {
                        HandleMessage(null, message, null);
                    }
               }
            }
            catch (ArgumentException e)
            {
                Tizen.Log.Error(LogTag, "Connect error: " + e.StackTrace, "Channel.cs", "ProxyCallbackOnMessage", 978);
            }
            catch (Exception ex)
            {
                Tizen.Log.Fatal(LogTag, "handleBinarymessage error: " + ex.StackTrace, "Channel.cs", "ProxyCallbackOnMessage", 982);
            }
        }

        internal void RegisterInternalCallback(ProxyCallbackTypes callbackType, ProxyInternalCallback callback, Object data)
        {
            Tizen.Log.Info(LogTag, "RegisterInternalCallback"+(int)callbackType, "Channel.cs", "RegisterInternalCallback", 1049);
            InternalCallbacks[(int)callbackType].Callback = callback;
            InternalCallbacks[(int)callbackType].Data = data;
        }

        internal void UnregisterInternalCallback(ProxyCallbackTypes callbackType)
        {
            Tizen.Log.Info(LogTag, "UnregisterInternalCallback"+(int)callbackType, "Channel.cs", "UnregisterInternalCallback", 1059);
            InternalCallbacks[(int)callbackType].Callback = null;
            InternalCallbacks[(int)callbackType].Data = null;
        }

        protected void HandleSocketClosed()
        {
            Tizen.Log.Info(LogTag, "HandleSocketClosed called", "Channel.cs", "HandleSocketClosed", 1071);
            Connected = false;
            Clientlist.Reset();

            if (Disconnecting == true)
            {
                Disconnecting = false;
            }
        }

        private void HandleSocketClosedAndNotify()
        {

            try
            {
                HandleSocketClosed();

                Tizen.Log.Info(LogTag, "HandleSocketClosedAndNotify called", "Channel.cs", "HandleSocketClosedAndNotify", 1091);

                if (OnDisconnect != null && Notify)
                {
                   Task.Run(() =>
                    {
                        if (OnDisconnect != null)
                        {
                            Client me = Clientlist.Me();
                            OnDisconnect(me);
                        }
                    });
                }
            }
            catch(Exception ex)
            {
                Tizen.Log.Info(LogTag, "Exception: {0}" + ex?.ToString(), "Channel.cs", "HandleSocketClosedAndNotify", 1106);
            }
        }
        /// <summary>
        ///   @brief Disconnects from the connected channel.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public virtual void Disconnect()
        {
            Disconnect(null);
        }

        /// <summary>
        /// @brief Disconnects from the connected channel.
        /// </summary>
        /// <param name="result">A function that runs after successful disconnection</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>

        public virtual void Disconnect(OnResultHandler<Client> result)
        {
            Tizen.Log.Info(LogTag, "Disconnect called", "Channel.cs", "Disconnect", 1128);

            String uid = GetUID();
            String errors = null;

            if (!IsWebSocketOpen())
            {
                Tizen.Log.Info(LogTag, "Already Disconnected", "Channel.cs", "Disconnect", 1134);
                errors = "Already Disconnected";
            }

            if (Disconnecting)
            {
                errors = "Already Disconnecting";
                Tizen.Log.Info(LogTag, "Already Disconnected", "Channel.cs" ,"Disconnect", 1141);
            }

            if (errors != null)
            {
                if (result != null)
                {
                    result(null, Error.Create(errors));
                }
            }
            else {
                Disconnecting = true;

                if (WebSocketHandle != null)
                {
                    WebSocketHandle.SetDisconnect();
                    Tizen.Log.Info(LogTag, "Websocket Disconnected", "Channel.cs", "Disconnect", 1158);
                }

                Tizen.Log.Info(LogTag, "WebSocket closed." , "Channel.cs", "Disconnect", 1162);

                if (result != null)
                {
                    result(Clientlist.Me(), null);
                }
            }
        }

        /// <summary>
        /// @brief Publishes a message to the host in a specified channel.
        /// </summary>
        /// <param name="eventName">The name of the event to publish</param>
        /// <param name="data">The payload data of the event</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Publish(String eventName, Object data)
        {
            this.PublishMessage(eventName, data, "host", null);
        }

        /// <summary>
        /// @brief Publishes a message to the host in a specified channel with a binary payload.
        /// </summary>
        /// <param name="eventName">The name of the event to publish</param>
        /// <param name="data">The payload data of the event</param>
        /// <param name="payload">The binary data to deliver with the event</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Publish(String eventName, Object data, byte[] payload)
        {
            this.PublishMessage(eventName, data, "host", payload);
        }

        /// <summary>
        /// @brief Publishes a message to a specified target in a specified channel.
        /// </summary>
        /// <param name="eventName">The name of the event to publish</param>
        /// <param name="data">The payload data of the event</param>
        /// <param name="target">The target to notify of the event</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Publish(String eventName, Object data, String target)
        {
            this.PublishMessage(eventName, data, target, null);
        }

        /// <summary>
        /// @brief Publishes a message to a specified target in a specified channel with a binary payload.
        /// </summary>
        /// <param name="eventName">The name of the event to publish</param>
        /// <param name="data">The payload data of the event</param>
        /// <param name="target">The target to notify the event</param>
        /// <param name="payload">The binary data to deliver with the event</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Publish(String eventName, Object data, String target, byte[] payload)
        {
            this.PublishMessage(eventName, data, target, payload);
        }

        /// <summary>
        /// @brief Publishes a message to a specified target in a specified channel.
        /// </summary>
        /// <param name="eventName">The name of the event to publish</param>
        /// <param name="data">The payload data of the event</param>
        /// <param name="client">The `Client` object to notify of the event</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Publish(String eventName, Object data, Client client)
        {
            this.PublishMessage(eventName, data, client.Id, null);
        }

        /// <summary>
        /// @brief Publishes a message to a specified target in a specified channel with a binary payload.
        /// </summary>
        /// <param name="eventName">The name of the event to publish</param>
        /// <param name="data">The payload data of the event</param>
        /// <param name="client">The `Client` object to notify of the event</param>
        /// <param name="payload">The binary data to deliver with the event</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Publish(String eventName, Object data, Client client, byte[] payload)
        {
            this.PublishMessage(eventName, data, client.Id, payload);
        }

        /// <summary>
        /// @brief Publishes a message to a list of target clients.
        /// </summary>
        /// <param name="eventName">The name of the event to publish</param>
        /// <param name="data">The payload data of the event</param>
        /// <param name="clients">A list of `Client` objects to notify of the event</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Publish(String eventName, Object data, List<Client> clients)
        {
            this.Publish(eventName, data, clients, null);
        }

        /// <summary>
        /// @brief Publishes a message to a list of target clients with a binary payload.
        /// </summary>
        /// <param name="eventName">The name of the event to publish</param>
        /// <param name="data">The payload data of the event</param>
        /// <param name="clients">A list of `Client` objects to notify of the event</param>
        /// <param name="payload">The binary data to deliver with the event</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void Publish(String eventName, Object data, List<Client> clients, byte[] payload)
        {
            List<String> ids = new List<String>();
            foreach (Client client in clients)
            {
                ids.Add(client.Id);
            }
            this.PublishMessage(eventName, data, ids, payload);
        }

        /// <summary>
        /// @brief Enables the secure MSF channel with TLS connection.
        /// </summary>
        /// <param name="value">True if enable SecurityMode; false or otherwise</param>
        /// <remarks>
        /// @version 5.5
        /// </remarks>
        public void SetSecurityMode(Boolean value)
        {
            Tizen.Log.Info(LogTag, "Secure Mode API called", "Channel.cs", "SetSecurityMode", 1287);
            this.SecurityMode = value;
        }

        public void Publish(String method,String eventName, Dictionary<String, Object> data)
        {
            this.PublishMessage(eventName, data, null, null);
        }
        private void PublishMessage(String eventName, Object data, Object to, byte[] payload)
        {
            var options = new JsonSerializerOptions { WriteIndented = true };

            Tizen.Log.Info(LogTag, " "+Id + " event: [A] " + eventName + ", data: " + (data?.ToString()) + ", to: " + (to?.ToString()) + ", payload size: " + ((payload != null) ? payload.Length : 0), "Channel.cs", "PublishMessage" ,1320);
            if (Debug)
            {
                Tizen.Log.Debug(LogTag, Id + " event: [A] " + eventName + ", data: " + (data?.ToString()) + ", to: " + (to?.ToString()) + ", payload size: " + ((payload != null) ? payload.Length : 0), "Channel.cs", "PublishMessage", 1323);
            }

            if (!IsWebSocketOpen())
            {
                Tizen.Log.Info(LogTag, "Not Connected", "Channel.cs", "PublishMessage", 1330);
                if (Debug)
                {
                   Tizen.Log.Debug(LogTag, "Not Connected", "Channel.cs", "PublishMessage", 1333);
                }
                HandleError(null, Error.Create("Not Connected"));
            }
            else
            {
                Dictionary<String, Object> subparams = new Dictionary<String, Object>();
                if (eventName.Length > 0)
                {
                    subparams.Add("event", eventName);
                    Tizen.Log.Info(LogTag, subparams.Values.ToString(), "Channel.cs", "PublishMessage", 1346);
                }

                if (data != null)
                {
                    subparams.Add("data", data);
                }

                if (to != null)
                {
                    subparams.Add("to", to);
                }

                Tizen.Log.Info(LogTag, " here it is  "+(subparams.Values.ToString()) , "Channel.cs", "PublishMessage" ,1359);
                Dictionary<String, Object> parameters = new Dictionary<String, Object>();
                parameters.Add("method", "ms.channel.emit");
                parameters.Add("params", subparams);

                var main = JsonSerializer.Serialize(parameters, options);
                var json = main.ToString();

                Tizen.Log.Info(LogTag, " json print :   "+json, "Channel.cs", "PublishMessage", 1367);

                MemoryStream stream = new MemoryStream();
                Utf8JsonWriter writer = new Utf8JsonWriter(stream);
                writer.WriteStartObject();
                writer.WriteString("method", json);
                writer.WriteEndObject();

                writer.Flush();
                writer.Dispose();

                if (payload != null)
                {
                    Tizen.Log.Info(LogTag, "PAYLOAD NOT NULL", "Channel.cs", "PublishMessage", 1380);
                    var message = CreateBinaryMessage(json, payload);
                    WebSocketHandle.SendMessage(json, stream, out String errorMessage);
                }
                else
                {
                    Tizen.Log.Info(LogTag, " PAYLOAD IS NULL  ", "Channel.cs", "PublishMessage", 1390);
                    WebSocketHandle.SendMessage(json, stream, out String errorMessage);
                }

            }
        }

        /* Websocket opened EventHandler */
        private void WebsocketOpened(Object sender, EventArgs e)
        {
            Tizen.Log.Info(LogTag, "Web Socket opened ", "Channel.cs", "WebsocketOpened", 1403);
        }

        /* Websocket closed EventHandler */
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void WebsocketClosed(Object sender, EventArgs e)
        {
            Tizen.Log.Fatal(LogTag, "Web Socket Closed", "Channel.cs", "WebsocketClosed", 1409);
            WebSocketHandle.SetDisconnect();
        }

        /*Create binaray message */
        private byte[] CreateBinaryMessage(String json, byte[] payload)
        {
            byte[] message;
            byte[] data = System.Text.Encoding.ASCII.GetBytes(json);
            int dataLength = data.Length;
            MemoryStream mem = new MemoryStream();

            using (BinaryWriter writer = new BinaryWriter(mem))
            {
                writer.Write((short)dataLength);
                writer.Write(data);
                writer.Write(payload);
            }
            message = mem.ToArray();
            return message;
        }

        /* INTERNAL METHODS */
        private void HandleMessage(Dictionary<String, Object> message, byte[] payload)
        {
            HandleMessage(null, message, payload);
        }

        protected virtual void HandleMessage(OnResultHandler<Client> errorHandler, Dictionary<String, Object> message, byte[] payload)
        {
            String eventName = message["event"].ToString();


            Tizen.Log.Info(LogTag, "event: " + eventName + ", message: " + message["data"].ToString() + ", payload size: " + ((payload != null) ? payload.Length : 0), "Channel.cs", "HandleMessage",1567);
            if (Debug)
            {
                Tizen.Log.Info(LogTag, "event: " + eventName + ", message: " + message.ToString() + ", payload size: " + ((payload != null) ? payload.Length : 0), "Channel.cs", "HandleMessage", 1570);
            }

            if (eventName == null)
            {
                // nothing to do
            }
            else if (ERROR_EVENT.Equals(eventName, StringComparison.OrdinalIgnoreCase))
            {
                HandleErrormessage(errorHandler, message);
            }
            else if (CLIENT_CONNECT_EVENT.Equals(eventName, StringComparison.OrdinalIgnoreCase))
            {
                HandleClientConnectmessage(message);
            }
            else if (CLIENT_DISCONNECT_EVENT.Equals(eventName, StringComparison.OrdinalIgnoreCase))
            {
                HandleClientDisconnectmessage(message);
            }
            else if (DISCONNECT_EVENT.Equals(eventName, StringComparison.OrdinalIgnoreCase))
            {
                this.Disconnect();
            }
            else
            {
                HandleClientmessage(message, payload);
            }
        }

        private void HandleErrormessage(OnResultHandler<Client> handler, Dictionary<String, Object> message)
        {
            Dictionary<String, Object> data = JsonSerializer.Deserialize<Dictionary<String, Object>>(message["data"].ToString());

            String errorMessage = data["message"].ToString();
            HandleError(ToObjectHandler(handler), Error.Create(errorMessage));
        }

        private void HandleConnectmessage(Dictionary<String, Object> message, OnResultHandler<Client> resultHandler)
        {
            try
            {
                Dictionary<String, Object> data = JsonSerializer.Deserialize<Dictionary<String, Object>>(message["data"].ToString());

                if (data != null)
                {
                    string id = data["id"].ToString();
                    List<Client> clients = new List<Client>();
                    var client = JsonSerializer.Deserialize<List<Dictionary<String, Object>>>(data["clients"].ToString());
                    if (client != null)
                    {
                        foreach (Dictionary<String, Object> value in client)
                        {
                            Client client1 = Client.Create(this, value);
                            clients.Add(client1);
                            Connected = Connected || client1.Host;
                        }

                        Clientlist.Reset();
                        Clientlist.Add(clients);
                        Clientlist.SetMyClientId(id);
                        HandleConnect(resultHandler);
                    }
                }

            }
            catch (Exception ex)
            {
                Tizen.Log.Info(LogTag, "Exception Occurs : On HandleConnectmessage", "Channel.cs" , "HandleConnectmessage", 1662);
            }
        }

        private void HandleConnect(OnResultHandler<Client> resultHandler)
        {
            if (OnConnect != null)
            {
                OnConnect(Clientlist.Me());
            }

            if (resultHandler != null)
            {
                resultHandler(Clientlist.Me(), null);
            }
        }

        public void SetConnectionTimeout(int timeout)
        {
            if (timeout < 0)
            {
                throw new ArgumentException("timeout < 0");
            } else if (timeout == 0)
            {
            } else
            {
                if(IsWebSocketOpen())
                {
                }
            }

            return;
        }

        private void HandleClientConnectmessage(Dictionary<String, Object> message)
        {
            try
            {
                Dictionary<String, Object> data = JsonSerializer.Deserialize<Dictionary<String, Object>>(message["data"].ToString());

                if (data != null)
                {
                    Client client = Client.Create(this, data);

                    Tizen.Log.Info(LogTag, "Before Client.Add, Connected: {Connected} "  , "Channel.cs", "HandleClientConnectmessage", 1699);

                    Connected = true;
                    Clientlist.Add(client);
                    if (OnClientConnect != null)
                    {
                        Task.Run(async () =>
                        {
                            Tizen.Log.Info(LogTag, "Task.Run(async () " , "Channel.cs", "HandleClientConnectmessage", 1707);
                            await Task.Delay(5);
                            OnClientConnect(client);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Tizen.Log.Info(LogTag, "Exception Occurs : On HandleConnectmessage", "Channel.cs", "HandleClientConnectmessage", 1717);
            }


        }

        protected virtual void HandleClientDisconnectmessage(Dictionary<String, Object> message)
        {
            Dictionary<String, Object> data = JsonSerializer.Deserialize<Dictionary<String, Object>>(message["data"].ToString());

            if (data != null)
            {
                String id = data["id"].ToString();

                Client client = null;

                client = Clientlist.Get(id);

                if (client == null)
                {
                    Tizen.Log.Info(LogTag, "HandleClientDisconnectmessage return " , "Channel.cs", "HandleClientDisconnectmessage", 1742);
                    return;
                }

                if (client.Host)
                {
                    Connected = false;
                }

                Clientlist.Remove(client);

                if (OnClientDisconnect != null)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(5);
                        OnClientDisconnect(client);
                    });
                }
            }
        }

        protected void HandleClientmessage(Dictionary<String, Object> message, byte[] payload)
        {
            String eventName = message["event"].ToString();
            Object data = message["data"];
            String from = message["from"].ToString();
            Client client = Clientlist.Get(from);

            Message msg = new Message(this, eventName, data, client, payload);

            Emit(msg);
        }

        // This method adds an onMessage listener to a channel for specific event
        public void AddOnMessageListener(String eventName, OnMessageListener onMessageListener)
        {
            if (eventName == null || onMessageListener == null)
            {
                return;
            }

            Tizen.Log.Info(LogTag, "adding message listerner " + eventName , "Channel.cs", "AddOnMessageListener", 1800);

            List<OnMessageListener> listeners = null;
            Boolean ret = messageListeners.TryGetValue(eventName, out listeners);

            if (!ret)
            {
                listeners = new List<OnMessageListener>();
                messageListeners.Add(eventName, listeners);
            }

            listeners.Add(onMessageListener);
        }

        public void RemoveOnMessageListeners(String eventName)
        {
            if (eventName == null)
            {
                return;
            }

            List<OnMessageListener> listeners = messageListeners[eventName];

            listeners.Clear();
        }

        // This method removes a specific listener for specific event
        public void RemoveOnMessageListener(String eventName, OnMessageListener onMessageListener)
        {
            if (eventName == null || onMessageListener == null)
            {
                throw new NullReferenceException();
            }

            List<OnMessageListener> listeners = messageListeners[eventName];
            if (listeners != null)
            {
                listeners.Remove(onMessageListener);
            }
        }

        public void RemoveOnMessageListeners()
        {
            messageListeners.Clear();
        }

        public void RemoveAllListeners()
        {
            SetOnConnectListener(null);
            SetOnDisconnectListener(null);
            SetOnClientConnectListener(null);
            SetOnClientDisconnectListener(null);
            SetOnErrorListener(null);
            RemoveOnMessageListeners();
        }

        internal Boolean CallInternalCallback(ProxyCallbackTypes callbackType, String str)
        {
            int type = (int)callbackType;
            if (InternalCallbacks[type].Callback == null)
            {
                Tizen.Log.Info(LogTag,  "type(" + type + ") callback not registered ", "Channel.cs", "CallInternalCallback",1918);
                return false;
            }
            InternalCallbacks[type].Callback(str, InternalCallbacks[type].Data);
            return true;
        }

        private void Emit(Message message)
        {
            if (message == null)
            {
                return;
            }

            List<OnMessageListener> listeners = messageListeners[message.EventName];
            if (listeners != null)
            {
                foreach (OnMessageListener messagelistener in listeners)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(5);
                        messagelistener(message);
                    });
                }
            }
        }

        /// <summary>
        /// @brief	Represents the method that will handle OnMessage.
        /// </summary>
        /// <remarks>
        /// @version 5.5
        /// </remarks>

        public delegate void OnMessageListener(Message message);

        // The messageListener for all the callback functions
        private Dictionary<String, List<OnMessageListener>> messageListeners = new Dictionary<String, List<OnMessageListener>>();

        // The callback functions for each unique id
        private Dictionary<String, OnResultHandler<Object>> callbacks = new Dictionary<String, OnResultHandler<Object>>();

        private System.Threading.Timer Ctimer = null;
    }
}
