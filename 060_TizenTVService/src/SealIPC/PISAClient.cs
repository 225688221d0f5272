/*
 * Wraps a PISA IPC proxy as a static client that connects to a local service on a fixed port,
 * sends requests as bundles and routes the replies. init registers the proxy callbacks and asks to
 * connect. The Opened event reaches OnInitCallback, which marks the client connected, starts a
 * wait loop and delivers the "SetSealInitCallback" callback on the scheduler given to
 * SetScheduler. Every incoming message passes through OnMessageCallback, which first offers it to
 * a waiting SendSync call by matching its "id"; otherwise sendDataToMainThread looks up a callback
 * registered by SetCallback or SendAsync under that id. SendSync keeps two slots, one for the
 * thread passed to SetScheduler and one shared by all other threads, each with its own lock, flag
 * and expected id. Destroy or the Closed event clears the connected state and stops the wait loop
 * and the reconnect timer.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using Tizen.TV.Service;
using Tizen.TV.Service.Seal;
using LitJson;
using System.Globalization;

namespace Tizen.TV.Service.SealIPC
{
     /// <summary>
     /// All state is static, so the process holds a single connection and a single pair of sync
     /// slots.
     /// </summary>
     class PISAClient
    {
        /// <summary>
        /// Holds the text of the data object from the most recent Opened event, as set by
        /// OnInitCallback; it is empty until then.
        /// </summary>
        public static string SealayerVersion = "";
        /// <summary>
        /// Callbacks by name from SetCallback. Incoming messages are dispatched by their "id"
        /// value, and OnInitCallback looks up the name "SetSealInitCallback". Entries are never
        /// removed in this class.
        /// </summary>
        private static ConcurrentDictionary<string, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate> RegistedCallback = new ConcurrentDictionary<string, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate>();
        /// <summary>
        /// One-shot callbacks from SendAsync, keyed by the generated request id;
        /// sendDataToMainThread removes an entry once its callback returns.
        /// </summary>
        private static ConcurrentDictionary<string, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate> AsyncCallback = new ConcurrentDictionary<string, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate>();

        private static readonly Object wsMutex = new Object();
        /// <summary>
        /// Set only by OnInitCallback when the Opened event arrives, and cleared by Destroy or when
        /// the connection closes.
        /// Send refuses to run while it is false.
        /// </summary>
        public static bool m_IsConnected { get; private set; } = false;
        /// <summary>
        /// Port handed to SetConnect by both init and RetryConnect.
        /// </summary>
        private static int nDsealPISAPort = 9166;
        /// <summary>
        /// Client name handed to SetConnect; init sets it from calledApp or, when that is empty,
        /// from the current tick count.
        /// </summary>
        private static string strCalledApp = "";
        /// <summary>
        /// ConnectSealServer reconnects only when its timer state equals this id, so a callback
        /// from an older timer is ignored.
        /// </summary>
        private static string curConnectTimerId = "";

        /// <summary>
        /// Reply slot for SendSync on the GUI thread. OnMessageCallback replaces this object with
        /// the matched reply under SyncMutex, and SendSync reads "rsp" from it and then clears it.
        /// </summary>
        private static LitJson.JsonData JObjectSyncModeRsp;
        /// <summary>
        /// Lock and Monitor object for the GUI-thread slot; SendSync waits on it and
        /// OnMessageCallback pulses it.
        /// </summary>
        private static readonly Object SyncMutex = new Object();
        /// <summary>
        /// True while a GUI-thread SendSync expects a reply. Its send task sets it, and the
        /// matching reply or the 8000 ms timeout clears it.
        /// </summary>
        private static Boolean bSyncMode = false;
        /// <summary>
        /// Expected "id" for the GUI-thread slot, formed from the unique id plus "Thread:" and the
        /// caller's managed thread id.
        /// </summary>
        private static String SyncModeID = "";

        /// <summary>
        /// The same kind of slot for every thread other than GuiThread; all such threads share this
        /// one object, lock, flag and expected id.
        /// </summary>
        private static LitJson.JsonData JObjectSyncModeRspA;
        private static readonly Object SyncMutexA = new Object();
        private static Boolean bSyncModeA = false;
        private static string SyncModeIDA = "";

        /// <summary>
        /// Handshake flags. SendSync's caller sets one just before taking the slot lock, and its
        /// send task spins until it sees the flag, then clears it and sends.
        /// </summary>
        private static Boolean bSyncStart = false;
        private static Boolean bSyncStartA = false;

        /// <summary>
        /// Scheduler from SetScheduler; the init callback and most reply callbacks are continued on
        /// it.
        /// </summary>
        private static TaskScheduler scheduler = null;
        /// <summary>
        /// Thread whose managed id selects the GUI slot in SendSync. SendSync dereferences it, so
        /// SetScheduler must run first.
        /// </summary>
        private static Thread GuiThread = null;
        /// <summary>
        /// OnInitCallback creates a new one for each connection; cancelling it ends the
        /// StartReceive loop.
        /// </summary>
        private static CancellationTokenSource cancelTokenSource = null;

        /// <summary>
        /// Created by init and set to null by Destroy; RetryConnect does nothing without it.
        /// </summary>
        private static Pisa.IPC.PisaIPCProxy m_Proxy = null;
        /// <summary>
        /// Auto-reset event created inside StartReceive. Each incoming message and each shutdown
        /// sets it, and the ?. calls skip it until the loop has created it.
        /// </summary>
        private static EventWaitHandle waitHandle;

        /// <summary>
        /// Reconnect timer, which StopReconnectTimer stops and disposes under timerMutex.
        /// </summary>
        private static global::System.Threading.Timer timer = null;
        /// <summary>
        /// Guards timer; Destroy disposes and replaces it after the last StopReconnectTimer call.
        /// </summary>
        private static Mutex timerMutex = new Mutex();

        /// <summary>
        /// Starts a connection but does not mark it open: m_IsConnected becomes true only when the
        /// proxy raises Opened. A call made while connected only logs. Any other call replaces both
        /// reply slots and creates a new proxy with fresh callback registrations.
        /// </summary>
        public static void init(string calledApp, int retryPeriod = 500)
        {
            SealLogger.D("PisaClient - init Start, calledApp : " + calledApp);
            if (m_IsConnected)
            {
                SealLogger.E("PisaClient - Already Connected");
            }
            else
            {
                // An empty name is replaced by the tick count, so the service still receives a
                // non-empty client name.
                if (calledApp == "")
                {
                    strCalledApp = DateTime.Now.Ticks.ToString();
                }
                else
                {
                    strCalledApp = calledApp;
                }

                // Fresh empty holders, so SendSync's "rsp" check starts out finding no reply.
                JObjectSyncModeRsp = new JsonData();
                JObjectSyncModeRspA = new JsonData();


                m_Proxy = new Pisa.IPC.PisaIPCProxy();

                if (m_Proxy == null)
                {
                    SealLogger.D("m_Proxy is null");
                }
                else
                {
                    SealLogger.D("register callback");
                    // Opened, Message, Closed and Error map to the handlers below; bundle messages
                    // arrive through the separate bundle callback.
                    m_Proxy.RegisterUserCallback(Pisa.IPC.PisaIPCProxyCallbackTypes.Opened, OnPisaProxyOpened, null);
                    m_Proxy.RegisterUserCallback(Pisa.IPC.PisaIPCProxyCallbackTypes.Message, OnPisaProxyMessage, null);
                    m_Proxy.RegisterUserCallback(Pisa.IPC.PisaIPCProxyCallbackTypes.Closed, OnPisaProxyClosed, null);
                    m_Proxy.RegisterUserCallback(Pisa.IPC.PisaIPCProxyCallbackTypes.Error, OnPisaProxyError, null);

                    m_Proxy.RegisterBundleCallback(OnPisaProxyBundleMessage, null);


                    if (!m_IsConnected)
                    {
                        SealLogger.D("++nDsealPISAPort:" + nDsealPISAPort + ",strCalledApp:" + strCalledApp);
                        try
                        {
                            // A failure here is only logged; RetryConnect can ask again later with
                            // the same port and name.
                            bool ret = m_Proxy.SetConnect(nDsealPISAPort, strCalledApp);
                            SealLogger.D("RetryConnect - StartConnect, ret : " + ret);
                        }
                        catch (Exception e)
                        {
                            SealLogger.E("connect error : " + e);
                        }
                    }
                    SealLogger.D("PisaClient - finish initing");

                }
            }
        }

        /// <summary>
        /// Timer callback whose state is the timer's id. A null state, or one that no longer equals
        /// curConnectTimerId, is logged and dropped, so only the current timer can trigger
        /// RetryConnect.
        /// </summary>
        private static void ConnectSealServer(object state)
        {
            SealLogger.D("ConnectSealServer - IN, timer id : " + state);
            if (state == null || state.ToString() != curConnectTimerId)
            {
                SealLogger.E("this connect timer has been changed: " + curConnectTimerId);
            }
            else
            {
                RetryConnect(state, null);
            }
            SealLogger.D("ConnectSealServer - OUT");

        }

        /// <summary>
        /// Bundle replies carry their JSON text in the "result" parameter, which then takes the
        /// same path as plain messages.
        /// </summary>
        private static void OnPisaProxyBundleMessage(Pisa.IPC.PisaIPCBundle bundle, object data)
        {
            SealLogger.D("PisaClient - OnPisaProxyBundleMessage");
            string result;
            bundle.GetParamString("result", out result);

            OnMessageCallback(result);
        }

        /// <summary>
        /// Plain-text replies go straight to OnMessageCallback; the data argument is only logged.
        /// </summary>
        private static void OnPisaProxyMessage(string response, object data)
        {
            SealLogger.D("PisaClient - OnPisaProxyMessage");
            string str = data?.ToString();
            SealLogger.D("IN OnPisaProxyOpened: response = " + response);
            SealLogger.D("IN OnPisaProxyOpened: data = " + str);

            OnMessageCallback(response);
        }

        /// <summary>
        /// The version handed to OnInitCallback is the data object of Opened, not the response
        /// text.
        /// </summary>
        private static void OnPisaProxyOpened(string response, object data)
        {
            SealLogger.D("PisaClient - OnPisaProxyOpened");
            string str = data?.ToString();
            SealLogger.D("IN OnPisaProxyOpened: response = " + response);
            SealLogger.D("IN OnPisaProxyOpened: data = " + str);

            OnInitCallback(data);
        }

        /// <summary>
        /// Only logs; the connected state changes only through Opened, Closed and Destroy.
        /// </summary>
        private static void OnPisaProxyError(string response, object data)
        {
            SealLogger.D("PisaClient - OnPisaProxyError");
            string str = data?.ToString();
            SealLogger.D("IN OnPisaProxyOpened: response = " + response);
            SealLogger.D("IN OnPisaProxyOpened: data = " + str);


        }

        private static void OnPisaProxyClosed(string response, object data)
        {
            SealLogger.D("PisaClient - Closed222");
            String str = data?.ToString();
            SealLogger.D("IN OnPisaProxyOpened: response = " + response);
            SealLogger.D("IN OnPisaProxyOpened: data = " + str);
            SealLogger.D("IN OnPisaProxyOpened: m_Proxy = " + m_Proxy);
            // Once the connection closes, sends are refused, the receive loop ends and any pending
            // reconnect timer is stopped.
            m_IsConnected = false;
            // Cancel comes before Set, so the woken loop sees the cancellation and exits instead
            // of waiting again.
            cancelTokenSource?.Cancel();
            waitHandle?.Set();
            StopReconnectTimer();
        }

        /// <summary>
        /// Wraps ClassName and the message text into one bundle as "Class" and "Req". It throws
        /// when not connected. When SendSync and SendAsync call it, it runs inside a pool task, so
        /// the exception stays on that task and their caller does not see it.
        /// </summary>
        public static void Send(string ClassName, string SendMessage)
        {
            SealLogger.D("PisaClient SendMessage111==" + SendMessage);
            if (!m_IsConnected)
            {
                SealLogger.D("Exception : pisa initialize didn't complete, can't call send api \n");
                throw new Exception("pisa initialize didn't complete, can't call send api");
            }

            Pisa.IPC.PisaIPCBundle data = new Pisa.IPC.PisaIPCBundle();


            data.SetParamString("Class", ClassName);
            data.SetParamString("Req", SendMessage);

            m_Proxy.SendBundle(data);

            SealLogger.D("PisaClient - Send End \n");



        }

        /// <summary>
        /// Both values must be set before SendSync runs or Opened arrives. SendSync compares
        /// against UIThread, and ContinueWith rejects a null scheduler.
        /// </summary>
        public static void SetScheduler(TaskScheduler Scheduler, Thread UIThread)
        {
            scheduler = Scheduler;
            GuiThread = UIThread;
        }

        /// <summary>
        /// TryAdd keeps the first delegate for a name, so registering the same name again has no
        /// effect; an empty name is only logged.
        /// </summary>
        public static void SetCallback(string CallbackName, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate CbFunc)
        {
            try
            {
                if (CallbackName == "")
                {
                    SealLogger.E("SetCallback - Input ModuleName to get Response!!!");
                }
                else
                {
                    SealLogger.D("SetCallback - Registe Callback + " + CallbackName);
                    SealLogger.D("SetScheduler  RegistedCallback.Count = " + RegistedCallback.Count);
                    RegistedCallback.TryAdd(CallbackName, CbFunc);

                }
            }
            catch (Exception e)
            {
                SealLogger.E("SetCallback - Registe Callback error = " + e);
            }

        }
        /// <summary>
        /// Asks the proxy to connect again when not yet connected. Returns false only when there is
        /// no proxy. An exception from SetConnect is logged and still yields true, and so does an
        /// already open connection.
        /// </summary>
        private static bool RetryConnect(object obj, EventArgs e)
        {
            SealLogger.D("RetryConnect - IN");

            try
            {
                SealLogger.D("RetryConnect - m_IsConnected = " + m_IsConnected);

                if (!m_IsConnected)
                {
                    if (m_Proxy != null)
                    {
                        SealLogger.D("nDsealPISAPort:" + nDsealPISAPort + ",strCalledApp:" + strCalledApp);

                        bool ret = m_Proxy.SetConnect(nDsealPISAPort, strCalledApp);
                        SealLogger.D("RetryConnect - StartConnect, ret : " + ret);
                    }
                    else
                    {
                        SealLogger.D("m_Proxy is null");
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {
                SealLogger.E("RetryConnect - Exception = " + ex);

            }


            return true;

        }
        /// <summary>
        /// Reports the flag set by OnInitCallback, that is, whether Opened has arrived since the
        /// last close or Destroy.
        /// </summary>
        public static Boolean CheckSealInitStatus()
        {
            SealLogger.D("CheckSealInitStatus = " + m_IsConnected);
            return m_IsConnected;

        }
		/// <summary>
		/// Runs on each Opened event, taking the event's data object as the version text.
		/// </summary>
		public static void OnInitCallback(Object obj)
        {
            SealLogger.D("OnInitCallback");
            try
            {
                string strResult = obj?.ToString(); //Response string
                SealLogger.E("OnInitCallback strResult = " + strResult);

                JsonData initData = new JsonData();
                // The init callback receives an object of the form {"sealayer_version": text}.
                initData["sealayer_version"] = strResult;
                SealayerVersion = strResult;
                SealLogger.D("OnInitCallback - IN m_IsConnected = " + m_IsConnected);
                // A repeated Opened only stops the timer, so the receive loop and the init
                // callback start once per connection.
                if (m_IsConnected)
                {
                    SealLogger.D("OnInitCallback - already Connected,don't send event again!");
                    StopReconnectTimer();
                    return;
                }
                m_IsConnected = true;
                StopReconnectTimer();

                // A new token for each connection; Closed or Destroy cancelled the previous one.
                cancelTokenSource = new CancellationTokenSource();
                Task.Factory.StartNew(StartReceive, cancelTokenSource.Token);
                // The empty task exists only so that the continuation can run the
                // "SetSealInitCallback" delegate on the scheduler from SetScheduler.
                Task.Factory.StartNew(() => 
                {
                    SealLogger.D("pisa client init success");
                    
                }).ContinueWith((Task task) =>
                {
                    SealLogger.D("send pisa init callback");
                    if (RegistedCallback.ContainsKey("SetSealInitCallback"))
                        RegistedCallback["SetSealInitCallback"].Invoke(initData);
                }, scheduler);
            }
            catch (Exception e)
            {
                SealLogger.E("OnInitCallback - Exception = " + e);
            }
        }
        /// <summary>
        /// Tears down an open connection. It clears the flag first so Send refuses at once, then
        /// unregisters all callbacks, disconnects, drops the proxy and ends the receive loop. When
        /// not connected, the proxy and its registrations stay in place and only the timer and its
        /// mutex are reset. bRet is never changed, so the result is false on every path.
        /// </summary>
        public static bool Destroy()
        {
            Boolean bRet = false;
            try
            {
                SealLogger.D("PisaClient - Destroy IN ");
                if (m_IsConnected)
                {
                    SealLogger.D("PisaClient - Destroy receive task!!!");

                    m_IsConnected = false;

                    //callback 등록한 거 다 풀기

                    m_Proxy.UnregisterUserCallback(Pisa.IPC.PisaIPCProxyCallbackTypes.Opened);
                    m_Proxy.UnregisterUserCallback(Pisa.IPC.PisaIPCProxyCallbackTypes.Message);
                    m_Proxy.UnregisterUserCallback(Pisa.IPC.PisaIPCProxyCallbackTypes.Closed);
                    m_Proxy.UnregisterUserCallback(Pisa.IPC.PisaIPCProxyCallbackTypes.Error);
                    m_Proxy.UnregisterBundleCallback();

                    m_Proxy.SetDisconnect();
                    m_Proxy = null;


                    cancelTokenSource.Cancel();

                    waitHandle?.Set();

                }
                StopReconnectTimer();
                // The mutex is disposed and replaced only after StopReconnectTimer has released
                // it.
                timerMutex?.Dispose();
                timerMutex = new Mutex();
                SealLogger.D("PisaClient - Destroy End \n");
            }
            catch (Exception e)
            {
                SealLogger.E("OnInitCallback - Exception = " + e);
            }
            return bRet;
        }

        /// <summary>
        /// Builds an id from the hex forms of random numbers below chars.Length, appending until
        /// the text holds at least 8 characters. For a 20-character message each piece is "0" to
        /// "13", giving results such as "3A0F11C7". The result can reach 9 characters when the last
        /// piece has two digits.
        /// </summary>
        private static string GetUniqueId(string chars, int length = 8)
        {

            var random = new Random();

            var sb = new StringBuilder();

            while (sb.Length < 8)
            {
                sb.Append(random.Next(chars.Length).ToString("X"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Sends a request and blocks the caller until the reply with the same generated id arrives
        /// or 8000 ms pass, then returns that reply's "rsp" value as text. The slot is chosen by
        /// comparing the caller's thread with GuiThread. The send itself runs on a pool task that
        /// waits for the caller's start flag, so the id and slot flag are set only once the caller
        /// is about to take the slot lock. Returns "" when no reply came or it lacked "rsp", and
        /// "error" when the caller's own steps throw.
        /// </summary>
        public static string SendSync(string ClassName, string SendMessage)
        {
            try 
            {
                string result = "";
                SealLogger.D("PisaClient - SendSync SendMessage = " + SendMessage);

                // Captured before Task.Run, so the pool task uses the caller's thread id rather
                // than its own.
                int currentThreadId = Thread.CurrentThread.ManagedThreadId;
                Task.Run(() => 
                {
                   SealLogger.D("PisaClient - SendSync Start");
                    if (currentThreadId == GuiThread.ManagedThreadId)
                    {
                        // Polls every 2 ms for the caller's start flag; nothing else ends this
                        // loop.
                        while (true)
                        {
                            Thread.Sleep(2);
                            SealLogger.D("PisaClient - bSyncStart = " + bSyncStart);
                            if (bSyncStart)
                            {

                                SealLogger.D("PisaClient - start to send message!");
                                bSyncStart = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        while (true)
                        {
                            Thread.Sleep(2);
                            SealLogger.D("PisaClient - bSyncStartA = " + bSyncStartA);
                            if (bSyncStartA)
                            {

                                SealLogger.D("PisaClient - start to send message!");
                                bSyncStartA = false;
                                break;
                            }
                        }
                    }

                    string UniqueId = GetUniqueId(SendMessage, 8);

                    // Inserting at index 1 places the id as the first member when the text starts
                    // with '{'. For example, {"a":1} becomes {"id":"3A0F11C7Thread:1","a":1}. The
                    // thread suffix keeps ids from different callers apart.
                    string FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + UniqueId + "Thread:" + currentThreadId + "\",");

                    SealLogger.D("PisaClient - SendSync FinalSendMessage = " + FinalSendMessage);

                    if (currentThreadId == GuiThread.ManagedThreadId)
                    {
                        SealLogger.D("PisaClient - it's main thread sync call!");
                        // Set only after the id is known, so OnMessageCallback compares replies
                        // against the current SyncModeID.
                        bSyncMode = true;
                        SyncModeID = UniqueId + "Thread:" + currentThreadId;
                    }
                    else
                    {
                        SealLogger.D("PisaClient - it's another thread sync call!");
                        bSyncModeA = true;
                        SyncModeIDA = UniqueId + "Thread:" + currentThreadId;
                    }

                    

                    // If Send throws here, the exception stays on this task. The slot flag is
                    // already set, so the caller waits out the 8000 ms and returns "".
                    Send(ClassName, FinalSendMessage);

                });

                SealLogger.D("PisaClient - SendSync 111");

                
                if (currentThreadId == GuiThread.ManagedThreadId)
                {
                    SealLogger.D("PisaClient - Main thread SendSync 11111");

                    // Releases the send task. That task may send before this thread holds the
                    // lock, and the reply check below allows for this.
                    bSyncStart = true;

                    lock (SyncMutex)
                    {
                        SealLogger.D("PisaClient -  Main thread SendSync 222");

                        // OnMessageCallback needs the same lock to store a reply, so a reply
                        // stored before this thread took the lock shows up here and the wait is
                        // skipped. Otherwise Wait releases the lock until a pulse or the timeout.
                        if (JObjectSyncModeRsp.ContainsKey("rsp"))
                        {
                            SealLogger.E("PisaClient -  Main thread SendSync already get response,just return!!");
                        }
                        else
                        {
                            if (!Monitor.Wait(SyncMutex, 8000))
                            {
                                // On timeout the flag is cleared, so a late reply goes to
                                // sendDataToMainThread instead of this slot.
                                bSyncMode = false;
                            }
                            SealLogger.D("PisaClient -  Main thread SendSync 333");
                        }


                        // A missing "rsp" reads as None. Numbers are formatted with "G" under
                        // en-US, so 2.5 gives "2.5" whatever the current culture. Booleans give
                        // "True" or "False", and any other value uses the JSON object's ToString.
                        JsonType ltype = JObjectSyncModeRsp.GetValue("rsp")?.GetJsonType() ?? JsonType.None;
                        SealLogger.D("PisaClient -  Main thread SendSync JsonType = " + ltype);
                        if (ltype == JsonType.None)
                        {
                            result = "";
                        }
                        else if (ltype == JsonType.Int)
                        {
                            int iRsp = (int)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("PisaClient -  Main thread SendSync int iRsp = " + iRsp);
                            result = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (ltype == JsonType.Double)
                        {
                            double iRsp = (double)(double)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("PisaClient -  Main thread SendSync Double iRsp = " + iRsp);
                            result = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (ltype == JsonType.Long)
                        {
                            long iRsp = (long)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("PisaClient -  Main thread SendSync Long iRsp = " + iRsp);
                            result = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (ltype == JsonType.Boolean)
                        {
                            bool bRsp = (bool)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("PisaClient -  Main thread SendSync bool bRsp = " + bRsp);
                            result = bRsp.ToString();
                        }
                        else
                        {
                            result = JObjectSyncModeRsp.GetValue("rsp").ToString();
                        }

                        SealLogger.D("PisaClient -  Main thread SendSync Ret = " + result);
                        // Cleared under the lock, so the next call on this slot starts with no
                        // "rsp" and does wait.
                        JObjectSyncModeRsp.Clear();
                    }
                }
                else
                {
                    SealLogger.D("PisaClient - Other thread SendSync 11111");
                    // Same handshake and wait as the GUI-thread branch, but on the slot shared by
                    // non-GUI threads.
                    bSyncStartA = true;

                    lock (SyncMutexA)
                    {
                        SealLogger.D("PisaClient - Other thread SendSync 222");

                        if (JObjectSyncModeRspA.ContainsKey("rsp"))
                        {
                            SealLogger.E("PisaClient -  Other thread SendSync already get response,just return!!");
                        }
                        else
                        {
                            // This wait is capped at 8000 ms, like the GUI-thread wait, and ends
                            // early when a matching reply or a "Not Support Module Name" reply
                            // pulses the slot.
                            if (!Monitor.Wait(SyncMutexA, 8000))
                            {
                                bSyncModeA = false;
                            }
                            SealLogger.D("PisaClient - Other thread SendSync 333");
                        }


                        JsonType ltype = JObjectSyncModeRspA.GetValue("rsp")?.GetJsonType() ?? JsonType.None;
                        SealLogger.D("PisaClient -  Other thread SendSync JsonType = " + ltype);
                        if (ltype == JsonType.None)
                        {
                            result = "";
                        }
                        else if (ltype == JsonType.Int)
                        {
                            int iRsp = (int)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("PisaClient -  Other thread SendSync int iRsp = " + iRsp);
                            result = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (ltype == JsonType.Double)
                        {
                            double iRsp = (double)(double)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("PisaClient -  Other thread SendSync int iRsp = " + iRsp);
                            result = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (ltype == JsonType.Long)
                        {
                            long iRsp = (long)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("PisaClient -  Other thread SendSync int iRsp = " + iRsp);
                            result = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (ltype == JsonType.Boolean)
                        {
                            bool bRsp = (bool)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("PisaClient -  Other thread SendSync bool bRsp = " + bRsp);
                            result = bRsp.ToString();
                        }
                        else
                        {
                            result = JObjectSyncModeRspA.GetValue("rsp").ToString();
                        }
                        SealLogger.D("PisaClient -  Other thread SendSync Ret = " + result);
                        JObjectSyncModeRspA.Clear();
                    }
                }
                
                SealLogger.D("PisaClient - SendSync End \n");

                return result;
            }
            catch (Exception e)
            {
                SealLogger.E("PisaClient - SendSync error = " + e);
                // Only exceptions on the caller's thread reach this point, such as GuiThread still
                // being null.
                return "error";
            }
        }

        /// <summary>
        /// Tags the message with a fresh id that has no thread suffix, sends it on a pool task and
        /// returns at once. A non-null CbFunc is stored under that id before sending, so the reply
        /// can find it; sendDataToMainThread later invokes it on the scheduler. Send's
        /// not-connected exception is raised on the pool task, not here.
        /// </summary>
        public static void SendAsync(string ClassName, string SendMessage, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate CbFunc)
        {
            SealLogger.D("PisaClient - SendAsync Start");

            string UniqueId = GetUniqueId(SendMessage, 8);

            string FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + UniqueId + "\",");

            if (CbFunc != null)
            {
                AsyncCallback[UniqueId] = CbFunc;
            }

            string name = ClassName;
            string msg = FinalSendMessage;
            
            Task.Run(() =>
            {
                SealLogger.D("call send begin");
                Send(name, msg);
                SealLogger.D("call send end");
            });

            SealLogger.D("PisaClient - SendAsync End \n");

        }

        /// <summary>
        /// Keeps a task blocked on waitHandle for the life of a connection, waking once per
        /// incoming message; it does no message handling itself. The loop ends only when
        /// cancelTokenSource has been cancelled and the handle is then set.
        /// </summary>
        private static async Task StartReceive()
        {
            SealLogger.D("Start Receive ...");
            // Each start replaces the handle, so later Set calls reach the newest loop.
            waitHandle = new AutoResetEvent(false);

            try
            {
                while (!cancelTokenSource.IsCancellationRequested)
                {
                    SealLogger.D("Start while ...");
                    waitHandle.WaitOne();
                    SealLogger.D("receive one message ");
                }
                SealLogger.D("app destroyed,this task will stop!!! cancelTokenSource.IsCancellationRequested = " + cancelTokenSource.IsCancellationRequested);
            }
            catch (Exception ex)
            {
                SealLogger.E("StartReceive error = \n " + ex);
            }
        }

        /// <summary>
        /// Entry point for every reply from either proxy callback. It wakes StartReceive, parses
        /// the text and chooses a route. An error reply goes to the active sync slot, a reply whose
        /// id matches an active slot wakes that slot, and anything else goes to
        /// sendDataToMainThread. Text that does not parse to an object is logged and dropped.
        /// </summary>
        private static void OnMessageCallback(Object obj)
        {
            string strResult = obj?.ToString(); //Response string
            SealLogger.D("OnMessageCallback - IN strResult = " + strResult);
            try
            {
                waitHandle?.Set();

                JsonData response = JsonHelper.ConvertJsonObject(strResult);
                if (response == null)
                {
                    SealLogger.E("ConvertJsonObject return null");
                    return;
                }
                SealLogger.D("OnMessageCallback - IN 111 /" + bSyncMode + "/" + bSyncModeA + "/res = " + response);

                // A "Not Support Module Name" reply is not checked against any id. It wakes the
                // GUI-thread slot if that is active, else the other slot, and is never passed on
                // to callbacks, so the waiting SendSync returns this reply's "rsp" text.
                if ((response["rsp"] != null && response["rsp"].ToString().Contains("Not Support Module Name")))
                {
                    if (bSyncMode)//Main Thread Sync 요청
                    {
                        lock (SyncMutex)
                        {
                            JObjectSyncModeRsp = response;

                            SealLogger.D("PisaClient - main thread Monitor.Pulse");
                            bSyncMode = false;
                            Monitor.Pulse(SyncMutex);
                        }
                    }
                    else if (bSyncModeA) //특정 Thread Sync 요청
                    {
                        lock (SyncMutexA)
                        {
                            JObjectSyncModeRspA = response;

                            SealLogger.D("PisaClient - another thread Monitor.Pulse");
                            bSyncModeA = false;
                            Monitor.Pulse(SyncMutexA);
                        }
                    }

                    SealLogger.D("PisaClient - call api fail!");
                    return;
                }

                // The GUI-thread slot is checked first. A reply matches only while its slot flag
                // is set and its id equals the stored expected id.
                if (bSyncMode && response["id"] != null && response["id"].ToString() == SyncModeID)//Main Thread Sync 요청
                {
                    SealLogger.D("PisaClient - Receive main thread SyncMode");

                    lock (SyncMutex)
                    {
                        JObjectSyncModeRsp = response;

                        SealLogger.D("PisaClient - main thread Monitor.Pulse");
                        // The flag is cleared under the lock before Pulse, so a second reply with
                        // the same id falls through to sendDataToMainThread.
                        bSyncMode = false;
                        Monitor.Pulse(SyncMutex);
                    }

                    SealLogger.D("PisaClient - Receive SyncMode end");

                }
                else if (bSyncModeA && response["id"] != null && response["id"].ToString() == SyncModeIDA)
                {
                    SealLogger.D("PisaClient - Receive another thread SyncMode");

                    lock (SyncMutexA)
                    {
                        JObjectSyncModeRspA = response;

                        SealLogger.D("PisaClient - another thread Monitor.Pulse");
                        bSyncModeA = false;
                        Monitor.Pulse(SyncMutexA);
                    }

                    SealLogger.D("PisaClient - Receive SyncMode end");
                }
                else
                {
                    SealLogger.D("OnMessageCallback - IN 222");
                    sendDataToMainThread(response);
                }
            }
            catch (Exception e)
            {
                SealLogger.E("OnMessageCallback - error = " + e);
            }
        }

        /// <summary>
        /// Disables and disposes the timer under timerMutex and then sets it to null, so a second
        /// call finds null and does nothing.
        /// </summary>
        private static void StopReconnectTimer()
        {

            timerMutex.WaitOne();
            if (timer != null)
            {
                SealLogger.D("PisaClient - Stop timer");
                timer.Change(Timeout.Infinite, Timeout.Infinite);

                SealLogger.D("PisaClient - Dispose timer");
                timer.Dispose();
                timer = null;
            }
            timerMutex.ReleaseMutex();
        }
        /// <summary>
        /// Delivers a reply that no sync call is waiting for, using its "id". Replies whose "req"
        /// is "csfRequestList", or whose id is "RestResponse" or "SearchHelperResponse", go
        /// straight to RegistedCallback on a task that does not use the scheduler from
        /// SetScheduler. Every other reply is continued on that scheduler, where a name from
        /// SetCallback takes precedence over a SendAsync id; a reply matching neither is only
        /// logged.
        /// </summary>
        private static void sendDataToMainThread(JsonData response)
        {
            try
            {
                SealLogger.D("sendDataToMainThread 000");
                if ((response.ContainsKey("req") && response["req"].ToString() == "csfRequestList")||
                    (response.ContainsKey("id")&&response["id"].ToString()=="RestResponse")||
                    (response.ContainsKey("id") && response["id"].ToString() == "SearchHelperResponse"))
                {
                    Task.Factory.StartNew(() =>
                    {
                        SealLogger.D("PisaClient - StartReceive received id = " + response.GetValue("id").ToString());
                        if (RegistedCallback.ContainsKey(response.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - RegistedCallback!");
                            RegistedCallback[response.GetValue("id").ToString()].Invoke(response);
                        }
                        else
                        {
                            SealLogger.D("sendDataToMainThread - didn't find receive function \n");
                        }
                    });
                }
                else
                {
                    SealLogger.D("sendDataToMainThread 111");
                    // This task only hands the reply to the continuation, so that the lookup and
                    // callback run on the scheduler.
                    Task.Factory.StartNew(() =>
                    {
                        SealLogger.D("Start while unused task");
                        JsonData res2 = response;
                        return res2;
                    }).ContinueWith((task) =>
                    {
                        JsonData res2 = task.Result;
                        SealLogger.D("sendDataToMainThread res2 = " + res2);
                        SealLogger.D("PisaClient - StartReceive received id = " + res2.GetValue("id").ToString());
                        if (RegistedCallback.ContainsKey(res2.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - RegistedCallback!");
                            RegistedCallback[res2.GetValue("id").ToString()].Invoke(res2);
                        }
                        else if (AsyncCallback.ContainsKey(res2.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - AsyncCallback!");
                            AsyncCallback[res2.GetValue("id").ToString()].Invoke(res2);
                            SealLogger.D("StartReceive - AsyncCallback 00");
                            // The entry is removed once its callback returns, so later replies
                            // with this id find no async callback.
                            AsyncCallback.TryRemove(res2.GetValue("id").ToString(), out var _);
                            SealLogger.D("StartReceive - AsyncCallback end");
                        }
                        else
                        {
                            SealLogger.E("Receive - didn't find receive function \n");
                        }
                    }, scheduler);

                }


            }
            catch (Exception e)
            {

                SealLogger.E("StartReceive error = " + e);
            }
        }
    }

}
