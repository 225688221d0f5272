/*
 * Keeps one static websocket link to the seal server through one of two native interop back ends,
 * chosen once by Interop.IsWebSocketNew(). Callers follow the numbered steps: SetScheduler,
 * SetCallback, LoadWebsocketSO, then init, which starts a timer that calls RetryConnect every
 * retryPeriod ms until the native OnInitCallback sets bConnected and stops the timer. Each
 * outgoing message gets an "id" node inserted after its first character. SendSync blocks the
 * caller on a monitor until OnMessageCallback sees that id or 8 seconds pass, while SendAsync
 * stores a callback under the id. Replies that no SendSync call is waiting for go through
 * sendDataToMainThread to handlers in RegistedCallback or AsyncCallback, most of them on the
 * stored scheduler.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using LitJson;
using Tizen.TV.Service.Seal;

namespace Tizen.TV.Service.SealIPC
{
    /// <summary>
    /// Every member is static, so the whole process shares one connection state, one timer and one
    /// set of reply slots.
    /// </summary>
    internal class WebsocketConnectionInternal
    {
        /// <summary>
        /// Stays empty until the first OnInitCallback copies the string the native layer reports.
        /// </summary>
        public static string SealayerVersion = "";
        /// <summary>
        /// Long-lived handlers keyed by name. sendDataToMainThread matches a reply's "id" against
        /// these keys before it checks AsyncCallback, and OnInitCallback uses the
        /// "SetSealInitCallback" entry.
        /// </summary>
        private static ConcurrentDictionary<string, WebsocketConnection.ReceiveDelegate> RegistedCallback = new ConcurrentDictionary<String, WebsocketConnection.ReceiveDelegate>();
        /// <summary>
        /// One-shot handlers keyed by the 8-character id that SendAsync generates;
        /// sendDataToMainThread removes each entry after invoking it.
        /// </summary>
        private static ConcurrentDictionary<string, WebsocketConnection.ReceiveDelegate> AsyncCallback = new ConcurrentDictionary<string, WebsocketConnection.ReceiveDelegate>();

        private static readonly object wsMutex = new object();
        /// <summary>
        /// The GUI-thread SendSync call waits on this monitor and OnMessageCallback pulses it;
        /// bSyncMode and SyncModeID mark the one reply that is currently awaited.
        /// </summary>
        private static readonly object SyncMutex = new object();
        private static bool bSyncMode = false;
        private static string SyncModeID = "";
        /// <summary>
        /// The same arrangement for callers on other threads. SendSyncMutexA is held for a whole
        /// SendSync call, so only one non-GUI caller uses the A slots at a time.
        /// </summary>
        private static readonly object SyncMutexA = new object();
        private static readonly object SendSyncMutexA = new object();
        private static bool bSyncModeA = false;
        private static string SyncModeIDA = "";
        /// <summary>
        /// Set to true by the first OnInitCallback and back to false only by Destroy; Send throws
        /// while it is false.
        /// </summary>
        private static bool bConnected = false;
        /// <summary>
        /// Counts close events since the last successful init. OnCloseCallback reconnects only when
        /// the count reaches exactly 1, and RetryConnect keeps trying while it equals 1 even if the
        /// status call reports a live socket.
        /// </summary>
        private static int iRestartTime = 0;
        //To avoid second timer - WebsocketWrapper.CloseClient in Destroy() crash issue
        private static bool bFirstTimeConnect = false;

        /// <summary>
        /// Handshake between a SendSync caller and its sending task: the caller sets the flag just
        /// before it takes the monitor, and the task, which polls every 2 ms, clears it and only
        /// then sends.
        /// </summary>
        private static bool bSyncStart = false;  //In main thread SendSync
        private static bool bSyncStartA = false; //In sub thread SendSync

        /// <summary>
        /// Both set by SetScheduler. SendSync reads GuiThread.ManagedThreadId, so SetScheduler must
        /// run first, and the init and reply continuations are queued on scheduler.
        /// </summary>
        private static TaskScheduler scheduler = null;
        private static Thread GuiThread = null;
        private static String strAppName = "";

        private static CancellationTokenSource cancelTokenSource = null;
        private static bool bCbInit = false;
        /// <summary>
        /// Evaluated once when the type initializes; every later branch between WebSocketsNew and
        /// WebSocketsOld follows this value.
        /// </summary>
        private static bool bSealClientNew = Interop.IsWebSocketNew();
        /// <summary>
        /// Reply slots for the two kinds of synchronous callers. SendSync clears them before and
        /// after each call, and OnMessageCallback replaces them with the whole parsed reply.
        /// </summary>
        private static JsonData JObjectSyncModeRsp;
        private static JsonData JObjectSyncModeRspA;
        /// <summary>
        /// Created by StartReceive. OnMessageCallback sets it once per message and Destroy sets it
        /// so the receive loop wakes and sees the cancellation.
        /// </summary>
        private static EventWaitHandle waitHandle;

        /// <summary>
        /// Stored in static fields so the delegates handed to native StartConnect stay reachable
        /// for as long as native code may call them.
        /// </summary>
        private static Interop.WebCommandCallback _OnInitCallback;
        private static Interop.WebCommandCallback _ONMESSAGECallback;
        private static Interop.WebCommandCallback _ONERRORCallback;
        private static Interop.WebCommandCallback _OnCloseCallback;

        /// <summary>
        /// bTimerCBResult gates each tick of the retry timer, timerMutex guards its disposal in
        /// OnInitCallback, and curConnectTimerId tags the live timer so ticks from a replaced timer
        /// return early.
        /// </summary>
        private static Timer timer = null;
        private static bool bTimerCBResult = true;
        private static Mutex timerMutex = new Mutex();
        private static Object curConnectTimerLock = new Object();
        private static String curConnectTimerId = "";
        //step 0
        public static void SetScheduler(TaskScheduler Scheduler, Thread UIThread)
        {
            SealLogger.D("SetScheduler IN");
            // The scheduler that is stored here runs the init callback and most reply handlers,
            // and the thread that is stored here is what SendSync compares thread ids against.
            scheduler = Scheduler;
            GuiThread = UIThread;
            SealLogger.D("SetScheduler OUT");
        }

        //Step 1
        public static void SetCallback(string CallbackName, WebsocketConnection.ReceiveDelegate CbFunc)
        {
            SealLogger.D("SetCallback IN");
            try
            {
                // An empty name is only logged, so nothing is registered for it.
                if (CallbackName == "")
                {
                    SealLogger.E("SetCallback - Input ModuleName to get Response!!!");
                }
                else
                {
                    SealLogger.D("SetCallback - Registe Callback + " + CallbackName);
                    SealLogger.D("SetScheduler  RegistedCallback.Count = " + RegistedCallback.Count);
                    // TryAdd returns false when the name already exists, so a second registration
                    // under the same name is ignored and the first handler stays.
                    RegistedCallback.TryAdd(CallbackName, CbFunc);
                }
            }
            catch(Exception e)
            {
                SealLogger.E("SetCallback - Registe Callback error = " + e);
                RegistedCallback.TryAdd(CallbackName, CbFunc);
            }
            SealLogger.D("SetCallback OUT");
        }

        //Step 2
        public static void LoadWebsocketSO(string AppName, WebsocketConnection.E_Connect_Type connectType = WebsocketConnection.E_Connect_Type.Only_NSeal)
        {
            SealLogger.E("WebsocketConnection - LoadWebsocketSO sealayer version is : 20220628.1");
            SealLogger.E("WebsocketConnection - LoadWebsocketSO AppName = " + AppName + ", Type = " + connectType);
            // RetryConnect passes this name to StartConnect, so LoadWebsocketSO must run before
            // init.
            strAppName = AppName;
            if (bSealClientNew)
            {
                SealLogger.E("load /usr/lib/libseal-client-fwk.so");
                Interop.WebSocketsNew.LoadWebsocketSO();
            }
            else
            {
                SealLogger.E("load /usr/lib/libseal-app-fwk.so");
                Interop.WebSocketsOld.LoadWebsocketSO();
            }

            SealLogger.D("WebsocketConnection - LoadWebsocketSO OUT");
        }

        //Step 3
        public static void init(int retryPeriod = 500)
        {
            SealLogger.D("init IN");
            // The callback delegates and reply slots are created on the first call only, and later
            // calls reuse them.
            if (!bCbInit)
            {
                bCbInit = true;
                JObjectSyncModeRsp = new JsonData();
                JObjectSyncModeRspA = new JsonData();
                _OnInitCallback = OnInitCallback;
                _ONMESSAGECallback = OnMessageCallback;
                _ONERRORCallback = OnErrorCallback;
                _OnCloseCallback = OnCloseCallback;
            }

            // While a connection is up, init starts no timer and only logs.
            if (!bConnected)
            {
                SealLogger.D("WebsocketConnection - init Start");

                lock (curConnectTimerLock)
                {
                    // A previous connect timer is stopped and replaced here. The fresh tick id
                    // makes any of its callbacks that are already queued return early in
                    // ConnectSealServer.
                    if (timer != null)
                    {
                        timer.Change(Timeout.Infinite, Timeout.Infinite);
                        timer.Dispose();
                        timer = null;
                    }
                    curConnectTimerId = DateTime.Now.Ticks.ToString();
                    // Destroy disposes timerMutex and sets it to null, so an init after Destroy
                    // needs this to recreate it.
                    if (timerMutex == null)
                    {
                        timerMutex = new Mutex();
                    }
                    bTimerCBResult = true;
                    // A dueTime of 0 makes the first attempt happen at once, followed by one every
                    // retryPeriod ms (500 by default) until the timer is disposed.
                    timer = new Timer(ConnectSealServer, curConnectTimerId, 0, retryPeriod);
                }
            }
            else
            {
                SealLogger.E("WebsocketConnection - Already Connected");
            }
            SealLogger.D("init OUT");
        }

        private static void ConnectSealServer(object state)
        {
            SealLogger.D("ConnectSealServer - IN, timer id : " + state);
            // Timer ticks run on thread-pool threads; the lock serializes them with init and
            // OnCloseCallback, which replace the timer under the same lock.
            lock (curConnectTimerLock)
            {
                // The state is the id the timer was created with; a mismatch means a newer timer
                // has taken over.
                if ((state == null) || ((string)state != curConnectTimerId))
                {
                    SealLogger.E("this connect timer has been changed: " + curConnectTimerId);
                    return;
                }

                // RetryConnect returns false once the socket is up, so later ticks only log until
                // init or OnCloseCallback resets the flag. For example, tick 1 is not connected
                // and returns true, tick 2 retries, tick 3 sees a connection and returns false,
                // and tick 4 onward does nothing.
                if (bTimerCBResult)
                {
                    bTimerCBResult = false;
                    bTimerCBResult = RetryConnect(state, null);
                }
                else
                {
                    SealLogger.E("ConnectSealServer - bTimerCBResult == false");
                }
            }
            SealLogger.D("ConnectSealServer - OUT");
        }

        private static bool RetryConnect(Object obj, EventArgs e)
        {
            try
            {
                SealLogger.D("RetryConnect - IN");
                bool bWebsocketConnected = false;
                if (bSealClientNew)
                {
                    bWebsocketConnected = Interop.WebSocketsNew.GetWebsocketConnectStatus();
                }
                else
                {
                    bWebsocketConnected = Interop.WebSocketsOld.GetWebsocketConnectStatus();
                }
                SealLogger.D("RetryConnect - bWebsocketConnected = " + bWebsocketConnected);
                SealLogger.D("RetryConnect - bConnected = " + bConnected);

                // Stops early only when a connection exists and no single close is pending. After
                // one close, iRestartTime is 1 and bConnected is still true, so the check fails
                // and the client is reconnected.
                if ((bWebsocketConnected || bConnected) && iRestartTime != 1)
                {
                    SealLogger.E("RetryConnect - already connect success,stop the timer!");
                    return false;
                }

                //call connect close API for seal
                if (!bFirstTimeConnect)
                {
                    SealLogger.E("RetryConnect - don't call WebSockets.CloseClient in the first time connect to avoid WebsocketWrapper crash issue!!");
                    bFirstTimeConnect = true;
                }
                else
                {
                    SealLogger.E("RetryConnect - seal websocket connect fail, CloseClient");
                    if (bSealClientNew)
                    {
                        Interop.WebSocketsNew.CloseClient();
                    }
                    else
                    {
                        Interop.WebSocketsOld.CloseClient();
                    }
                }

                SealLogger.D("RetryConnect - try to connect!!!");

                // StartConnect only starts the attempt; success shows up later as a call to
                // OnInitCallback, which stops this timer.
                if (bSealClientNew)
                {
                    Interop.WebSocketsNew.StartConnect(strAppName, _OnInitCallback, _ONMESSAGECallback, _ONERRORCallback, _OnCloseCallback);
                }
                else
                {
                    Interop.WebSocketsOld.StartConnect(strAppName, _OnInitCallback, _ONMESSAGECallback, _ONERRORCallback, _OnCloseCallback);
                }

                SealLogger.D("RetryConnect - StartConnect ...");
            }
            catch (Exception exx)
            {
                SealLogger.E("RetryConnect - Exception = " + exx);
            }
            // Also returns true after an exception, so the next tick tries again.
            return true;
        }

        //10 Step
        public static Boolean CheckSealInitStatus()
        {
            // Reports bConnected only; the value stays true across a close until Destroy runs.
            SealLogger.D("CheckSealInitStatus = " + bConnected);
            return bConnected;
        }

        //11 Step
        private static void OnInitCallback(String strResult)
        {
            try
            {
                SealLogger.E("OnInitCallback strResult = " + strResult);
                // This object, holding the reported version under "sealayer_version", is what the
                // "SetSealInitCallback" handler receives.
                JsonData initData = new JsonData();
                initData["sealayer_version"] = strResult;
                SealayerVersion = strResult;

                // Resetting the close counter lets the next close event trigger one more
                // reconnect.
                iRestartTime = 0;

                SealLogger.D("OnInitCallback - IN bConnected = " + bConnected);
                // This is the reconnect path: OnCloseCallback leaves bConnected true, so the init
                // event is not sent again and only the retry timer is stopped.
                if (bConnected)
                {
                    SealLogger.D("OnInitCallback - already Connected,don't send event again!");
                    timerMutex.WaitOne();
                    if (timer != null)
                    {
                        SealLogger.D("WebsocketConnection - Stop timer");
                        timer.Change(Timeout.Infinite, Timeout.Infinite);
                        SealLogger.D("WebsocketConnection - Dispose timer");
                        timer.Dispose();
                        timer = null;
                    }
                    timerMutex.ReleaseMutex();
                    return;
                }

                // Set before the timer is stopped and the tasks start, so any tick that is still
                // running sees the connection and returns false.
                bConnected = true;
                timerMutex.WaitOne();
                if (timer != null)
                {
                    SealLogger.D("WebsocketConnection - Stop timer");
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    SealLogger.D("WebsocketConnection - Dispose timer");
                    timer.Dispose();
                    timer = null;
                }
                timerMutex.ReleaseMutex();

                // The receive loop and its cancellation source are created only on a fresh
                // connection, not after a reconnect.
                cancelTokenSource = new CancellationTokenSource();
                Task.Factory.StartNew(()=>StartReceive(), cancelTokenSource.Token);

                // The empty first task exists only so the continuation can run on the stored
                // scheduler, where the init handler is called if it is registered.
                Task.Factory.StartNew(() =>
                {
                    SealLogger.D("seal init success");
                }).ContinueWith((task) =>
                {
                    SealLogger.D("send seal init callback");
                    if (RegistedCallback.ContainsKey("SetSealInitCallback"))
                    {
                        SealLogger.D("send seal init callback");
                        RegistedCallback["SetSealInitCallback"](initData);
                    }
                }, scheduler);
            }
            catch (Exception e)
            {
                SealLogger.E("OnInitCallback - Exception = " + e);
            }
        }

        private static void OnErrorCallback( String strResult)
        {
            SealLogger.D("OnErrorCallback - IN ");
        }

        private static void OnCloseCallback(String strResult)
        {
            // The counter grows on every close, including those caused by Destroy or by a failed
            // reconnect.
            iRestartTime++;
            SealLogger.D("OnCloseCallback - IN iRestartTime = " + iRestartTime);

            // if app destroyed, we don't reconnect websocketconnection
            if (!bConnected || iRestartTime != 1)
            {
                SealLogger.D("OnCloseCallback already destroy,skip!");
                return;
            }
            //reconnect websocket
            var reconnectTask = Task.Factory.StartNew(() =>
            {
                SealLogger.D("reconnect websocket !!");
                lock (curConnectTimerLock)
                {
                    if (timer != null)
                    {
                        timer.Change(Timeout.Infinite, Timeout.Infinite);
                        timer.Dispose();
                        timer = null;
                    }
                    curConnectTimerId = DateTime.Now.Ticks.ToString();
                    bTimerCBResult = true;
                    timer = new Timer(ConnectSealServer, curConnectTimerId, 0, 500);
                }
            });

            SealLogger.D("OnCloseCallback - OUT");
        }

        public static Boolean Destroy()
        {
            // Clearing the counter keeps a close event that arrives after a later init from being
            // treated as a second close.
            iRestartTime = 0;
            bool retbool = false;
            try
            {
                SealLogger.D("WebsocketConnection - Destroy IN ");
                // Disposed first and set to null; init recreates it if the connection is started
                // again.
                timerMutex?.Dispose();
                timerMutex = null;

                if (bConnected)
                {
                    SealLogger.D("WebsocketConnection - Destroy receive task!!!");
                    // bConnected is cleared before CloseClient, so the close event this causes
                    // makes OnCloseCallback skip the reconnect.
                    bConnected = false;
                    // Cancelling and then setting the wait handle wakes StartReceive, whose loop
                    // then sees the cancellation and ends.
                    cancelTokenSource.Cancel();
                    waitHandle?.Set();
                    if (bSealClientNew)
                    {
                        retbool = Interop.WebSocketsNew.CloseClient();
                    }
                    else
                    {
                        retbool = Interop.WebSocketsOld.CloseClient();
                    }
                }

                // The retry timer is disposed even when no connection was made, so pending connect
                // attempts stop.
                if (timer != null)
                {
                    SealLogger.D("WebsocketConnection - dispose timer");
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    timer.Dispose();
                    timer = null;
                }
                SealLogger.D("WebsocketConnection - Destroy End \n");
            }
            catch (Exception e)
            {
                SealLogger.E("OnInitCallback - Exception = " + e);
            }
            // Returns the CloseClient result, or false when nothing was connected or an exception
            // was caught.
            return retbool;
        }

        private static String GetUniqueId(String chars, int length = 8)
        {
            // The argument is only used for its length. Each step appends one random value below
            // chars.Length in hex, and the loop stops once at least length characters exist, so
            // the id can be longer. For example, with a 300-character message a draw of 299
            // appends "12B", and three such draws give 9 characters.
            Random random = new Random();
            StringBuilder sb = new StringBuilder();
            while (sb.Length < length)
            {
                sb.Append(random.Next(chars.Length).ToString("X"));
            }
            return sb.ToString();
        }

        public static String SendSync(String SendMessage)
        {
            String sRet = "";
            // Records whether SendSyncMutexA was taken, so the finally block releases it only in
            // that case.
            bool bLockedA = false;
            try
            {
                sRet = "";
                if (Thread.CurrentThread.ManagedThreadId == GuiThread.ManagedThreadId)
                {
                    JObjectSyncModeRsp.Clear();
                }
                else
                {
                    // Other-thread callers keep this lock for the whole call, including the wait
                    // of up to 8 seconds, so they run one after another.
                    Monitor.Enter(SendSyncMutexA, ref bLockedA);
                    JObjectSyncModeRspA.Clear();
                }
                SealLogger.D("WebsocketConnection - SendSync SendMessage = " + SendMessage);
                // Captured before Task.Run, because inside the task the current thread is a pool
                // thread and no longer the caller.
                int currentThreadId = Thread.CurrentThread.ManagedThreadId;
                // The task waits for the start flag and then sends, while the caller goes on to
                // wait on the matching monitor.
                Task.Run(() =>  //Send API in task ==> became asynchronous
                {
                    SealLogger.D("WebsocketConnection - SendSync Start");

                    // Main-thread calls and other-thread calls use separate flags, ids, locks and
                    // reply slots. Each kind can have only one call waiting at a time; other-thread
                    // calls take turns under SendSyncMutexA.
                    if (currentThreadId == GuiThread.ManagedThreadId)
                    {
                        //Wait flag
                        while (true)
                        {
                            Thread.Sleep(2);
                            SealLogger.D("WebsocketConnection - bSyncStart = " + bSyncStart);
                            if (bSyncStart)
                            {
                                SealLogger.D("WebsocketConnection - start to send message!");
                                bSyncStart = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        //Wait flag
                        while (true)
                        {
                            Thread.Sleep(2);
                            SealLogger.D("WebsocketConnection - bSyncStartA = " + bSyncStartA);
                            if (bSyncStartA)
                            {
                                SealLogger.D("WebsocketConnection - start to send message!");
                                bSyncStartA = false;
                                break;
                            }
                        }
                    }

                    String UniqId = GetUniqueId(SendMessage, 8);
                    // Inserting at index 1 places the node right after an opening brace. For
                    // example, {"a":1} becomes {"id":"1A2B3C4DThread:5","a":1}, and the same id
                    // text is stored for matching.
                    String FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + UniqId + "Thread:" + currentThreadId + "\","); //Add ID Node
                    SealLogger.D("WebsocketConnection - SendSync FinalSendMessage = " + FinalSendMessage);

                    if (currentThreadId == GuiThread.ManagedThreadId)
                    {
                        SealLogger.D("WebsocketConnection - it's main thread sync call!");
                        // The mode flag and id are set before Send, so a fast reply can already be
                        // matched to this call.
                        bSyncMode = true;
                        SyncModeID = UniqId + "Thread:" + currentThreadId;
                    }
                    else
                    {
                        SealLogger.D("WebsocketConnection - it's another thread sync call!");
                        bSyncModeA = true;
                        SyncModeIDA = UniqId + "Thread:" + currentThreadId;
                    }

                    // If the connection is down, Send throws inside the task, which SendSync's
                    // catch does not see; the caller then waits out the 8 second limit and returns
                    // an empty string.
                    Send(FinalSendMessage);
                });

                SealLogger.D("WebsocketConnection - SendSync 111");
                if (currentThreadId == GuiThread.ManagedThreadId)
                {
                    SealLogger.D("WebsocketConnection - Main thread SendSync 11111");
                    // The flag is raised just before the lock is taken. If the reply is handled
                    // before the caller gets the lock, it is already in the slot, and the
                    // ContainsKey check below skips the wait.
                    bSyncStart = true;
                    lock (SyncMutex)
                    {
                        SealLogger.D("WebsocketConnection -  Main thread SendSync 222");

                        if (JObjectSyncModeRsp.ContainsKey("rsp"))
                        {
                            SealLogger.E("WebsocketConnection -  Main thread SendSync already get response,just return!!");
                        }
                        else
                        {
                            // Waits up to 8000 ms. On timeout bSyncMode is cleared, so a late
                            // reply no longer matches this call and goes to sendDataToMainThread
                            // instead.
                            if (!Monitor.Wait(SyncMutex, 8000))
                            {
                                bSyncMode = false;
                            }
                            SealLogger.D("WebsocketConnection -  Main thread SendSync 333");
                        }

                        // A missing or null "rsp" counts as None and yields an empty string.
                        JsonType Jsontype = JObjectSyncModeRsp.GetValue("rsp")?.GetJsonType() ?? JsonType.None;
                        SealLogger.D("WebsocketConnection -  Main thread SendSync JsonType = " + Jsontype);

                        if (Jsontype == JsonType.None)
                        {
                            sRet = "";
                        }
                        else if (Jsontype == JsonType.Int)
                        {
                            int iRsp = (int)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Main thread SendSync int iRsp = " + iRsp);
                            // Numbers are formatted with en-US culture, so the decimal separator
                            // is "." on any device locale; for example 2.5 becomes "2.5".
                            sRet = iRsp.ToString("G", new global::System.Globalization.CultureInfo("en-US"));
                        }
                        else if (Jsontype == JsonType.Double)
                        {
                            Double iRsp = (Double)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Main thread SendSync Double iRsp = " + iRsp);
                            sRet = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (Jsontype == JsonType.Long)
                        {
                            Int64 iRsp = (Int64)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Main thread SendSync Long iRsp = " + iRsp);
                            sRet = iRsp.ToString("G", new global::System.Globalization.CultureInfo("en-US"));
                        }
                        else if (Jsontype == JsonType.Boolean)
                        {
                            bool bRsp = (bool)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Main thread SendSync bool bRsp = " + bRsp);
                            // bool.ToString gives "True" or "False".
                            sRet = bRsp.ToString();
                        }
                        else
                        {
                            // Strings, objects and arrays fall back to JsonData's own ToString.
                            sRet = JObjectSyncModeRsp.GetValue("rsp").ToString();
                        }

                        SealLogger.D("WebsocketConnection -  Main thread SendSync Ret = " + sRet);
                        // Clearing the slot keeps this reply from being seen by the next call's
                        // ContainsKey check.
                        JObjectSyncModeRsp.Clear();
                    }
                }
                else
                {
                    SealLogger.D("WebsocketConnection - Other thread SendSync 11111");
                    // Same handshake and conversion as the GUI branch, but with the A flag,
                    // monitor and slot.
                    bSyncStartA = true;
                    lock (SyncMutexA)
                    {
                        SealLogger.D("WebsocketConnection - Other thread SendSync 222");

                        if (JObjectSyncModeRspA.ContainsKey("rsp"))
                        {
                            SealLogger.E("WebsocketConnection -  Other thread SendSync already get response,just return!!");
                        }
                        else
                        {
                            if (!Monitor.Wait(SyncMutexA, 8000))
                            {
                                bSyncModeA = false;
                            }
                            SealLogger.D("WebsocketConnection - Other thread SendSync 333");
                        }

                        JsonType Jsontype = JObjectSyncModeRspA.GetValue("rsp")?.GetJsonType() ?? JsonType.None;
                        SealLogger.D("WebsocketConnection -  Other thread SendSync JsonType = " + Jsontype);

                        if (Jsontype == JsonType.None)
                        {
                            sRet = "";
                        }
                        else if (Jsontype == JsonType.Int)
                        {
                            int iRsp = (int)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
                            sRet = iRsp.ToString("G", new global::System.Globalization.CultureInfo("en-US"));
                        }
                        else if (Jsontype == JsonType.Double)
                        {
                            Double iRsp = (Double)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
                            sRet = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (Jsontype == JsonType.Long)
                        {
                            Int64 iRsp = (Int64)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
                            sRet = iRsp.ToString("G", new global::System.Globalization.CultureInfo("en-US"));
                        }
                        else if (Jsontype == JsonType.Boolean)
                        {
                            bool bRsp = (bool)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Other thread SendSync bool bRsp = " + bRsp);
                            sRet = bRsp.ToString();
                        }
                        else
                        {
                            sRet = JObjectSyncModeRspA.GetValue("rsp").ToString();
                        }

                        SealLogger.D("WebsocketConnection -  Other thread SendSync Ret = " + sRet);
                        JObjectSyncModeRspA.Clear();
                    }
                }

                SealLogger.D("WebsocketConnection - SendSync End \n");
            }
            catch (Exception e)
            {
                SealLogger.E("WebsocketConnection - SendSync error = " + e);
                // Exceptions on the calling thread return "error", unlike a timeout or a missing
                // "rsp", which return an empty string.
                return "error";
            }
            finally
            {
                if (bLockedA)
                {
                    Monitor.Exit(SendSyncMutexA);
                }
            }

            return sRet;
        }
		/// <summary>
		/// Contains no await, so the whole body runs synchronously on the caller's thread, and a
		/// Send failure is only logged.
		/// </summary>
		public static async void SendAsync(String SendMessage, WebsocketConnection.ReceiveDelegate CbFunc)
        {
            SealLogger.D("WebsocketConnection - SendAsync Start");
            // This id has no "Thread:" suffix, so it never equals a SyncModeID and its reply
            // always reaches sendDataToMainThread.
            String UniqId = GetUniqueId(SendMessage, 8);
            String FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + UniqId + "\","); //Add ID Node
            if (CbFunc != null)
            {
                // The indexer overwrites an existing entry with the same id. With a null callback
                // nothing is stored, and the reply is handled only if a RegistedCallback name
                // happens to match.
                AsyncCallback[UniqId] = CbFunc;
            }
            try
            {
                Send(FinalSendMessage);
            }
            catch (Exception e)
            {
                SealLogger.E("WebsocketConnection - SendAsync error = " + e);
            }
            SealLogger.D("WebsocketConnection - SendAsync End \n");
        }

        public static void Send(String SendMessage)
        {
            SealLogger.D("WebsocketConnection - Send Start \n");
            // Checked on every send, so any message before OnInitCallback or after Destroy throws.
            if (!bConnected)
            {
                SealLogger.D("Exception : Sealayer initialize didn't complete, can't call seal api \n");
                throw new Exception("Sealayer initialize didn't complete, can't call seal api");
            }

            if(bSealClientNew)
            {
                Interop.WebSocketsNew.SendMessage(SendMessage);
            }
            else
            {
                Interop.WebSocketsOld.SendMessage(SendMessage);
            }
            SealLogger.D("WebsocketConnection - Send End \n");
        }

        private static async Task StartReceive()
        {
            SealLogger.D("Start Receive ...");
            // An AutoResetEvent releases one WaitOne per Set, and several sets before a wait merge
            // into one; the loop does no message work and only wakes to check for cancellation.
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

        private static void OnMessageCallback(String strResult)
        {
            SealLogger.D("OnMessageCallback - IN strResult = " + strResult);
            try
            {
                // The receive loop is woken before parsing, so it wakes even for messages that
                // fail to parse.
                waitHandle?.Set();
                JsonData jsonResult = JsonHelper.ConvertJsonObject(strResult);
                // A message that cannot be parsed is dropped without waking any waiting SendSync
                // call.
                if(jsonResult == null)
                {
                    SealLogger.E("ConvertJsonObject return null");
                    return;
                }

                SealLogger.D("OnMessageCallback - IN 111 /" + bSyncMode + "/" + bSyncModeA + "/res = " + jsonResult);
                // An unsupported-module reply is handed to whichever synchronous caller is
                // waiting, the GUI thread first, without comparing ids, and is never passed to the
                // handlers.
                if (jsonResult["rsp"] != null && jsonResult["rsp"].ToString().Contains("Not Support Module Name"))
                {
                    if (bSyncMode)
                    {
                        lock (SyncMutex)
                        {
                            JObjectSyncModeRsp = jsonResult;
                            SealLogger.D("WebsocketConnection - main thread Monitor.Pulse");
                            bSyncMode = false;
                            Monitor.Pulse(SyncMutex);
                        }
                    }
                    else if (bSyncModeA)
                    {
                        lock (SyncMutexA)
                        {
                            JObjectSyncModeRspA = jsonResult;
                            SealLogger.D("WebsocketConnection - another thread Monitor.Pulse");
                            bSyncModeA = false;
                            Monitor.Pulse(SyncMutexA);
                        }
                    }

                    SealLogger.D("WebsocketConnection - call api fail!");
                    return;
                }

                // Replies are matched by exact id text against the call that is currently waiting;
                // anything else falls through to the handler routing.
                if (bSyncMode && jsonResult["id"] != null && jsonResult["id"].ToString() == SyncModeID)
                {
                    SealLogger.D("WebsocketConnection - Receive main thread SyncMode");
                    lock (SyncMutex)
                    {
                        JObjectSyncModeRsp = jsonResult;
                        SealLogger.D("WebsocketConnection - main thread Monitor.Pulse");
                        bSyncMode=false;
                        Monitor.Pulse(SyncMutex);
                    }
                    SealLogger.D("WebsocketConnection - Receive SyncMode end");
                }
                else if (bSyncModeA && jsonResult["id"] != null && jsonResult["id"].ToString() == SyncModeIDA)
                {
                    SealLogger.D("WebsocketConnection - Receive another thread SyncMode");
                    lock (SyncMutexA)
                    {
                        JObjectSyncModeRspA = jsonResult;
                        SealLogger.D("WebsocketConnection - another thread Monitor.Pulse");
                        bSyncModeA = false;
                        Monitor.Pulse(SyncMutexA);
                    }
                    SealLogger.D("WebsocketConnection - Receive SyncMode end");
                }
                else
                {
                    SealLogger.D("OnMessageCallback - IN 222");
                    sendDataToMainThread(jsonResult);
                }
            }
            catch (Exception e)
            {
                SealLogger.E("OnMessageCallback - error = " + e);
            }
        }
        private static void sendDataToMainThread(JsonData response)
        {
            try
            {
                SealLogger.D("sendDataToMainThread 000");
                // && binds tighter than ||, so this is three separate tests: a "csfRequestList"
                // request, or an id of "RestResponse" or "SearchHelperResponse".
                if (response.ContainsKey("req") && response["req"].ToString() == "csfRequestList" || response.ContainsKey("id") && response["id"].ToString() == "RestResponse" || (response.ContainsKey("id") && response["id"].ToString() == "SearchHelperResponse"))
                {
                    // These replies run on the default scheduler, not the stored one, and only
                    // RegistedCallback is searched, using the reply's "id".
                    Task.Factory.StartNew(() =>
                    {
                        SealLogger.D("WebsocketConnection - StartReceive received id = " + response.GetValue("id").ToString());
                        if (RegistedCallback.ContainsKey(response.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - RegistedCallback!");
                            RegistedCallback[response.GetValue("id").ToString()](response);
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
                    // The first task just hands the reply on, so the lookup and handler run as a
                    // continuation on the stored scheduler.
                    Task.Factory.StartNew(() =>
                    {
                        SealLogger.D("Start while unused task");
                        JsonData trace = response;
                        return trace;
                    }).ContinueWith((task) =>
                    {
                        JsonData trace = task.Result;
                        SealLogger.D("sendDataToMainThread res2 = " + trace);
                        SealLogger.D("WebsocketConnection - StartReceive received id = " + trace.GetValue("id").ToString());
                        // Named handlers are checked first, so a name equal to an async id takes
                        // that reply and leaves the AsyncCallback entry in place.
                        if (RegistedCallback.ContainsKey(trace.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - RegistedCallback!");
                            RegistedCallback[trace.GetValue("id").ToString()](trace);
                        }
                        else if (AsyncCallback.ContainsKey(trace.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - AsyncCallback!");
                            AsyncCallback[trace.GetValue("id").ToString()](trace);
                            SealLogger.D("StartReceive - AsyncCallback 00");
                            WebsocketConnection.ReceiveDelegate temp;
                            // The entry is removed only after the handler returns, so a handler
                            // that throws leaves its entry in the dictionary.
                            AsyncCallback.TryRemove(trace.GetValue("id").ToString(), out temp);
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
