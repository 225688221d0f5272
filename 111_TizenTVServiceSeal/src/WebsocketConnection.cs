/*
 * Keeps one process-wide websocket client over Interop.WebSockets and turns its callbacks into
 * request/response calls. init starts a 500 ms timer that calls StartConnect until OnInitCallback
 * reports success, and OnCloseCallback restarts that timer after the first close of a live
 * connection. Each outgoing JSON message gets a generated "id" inserted right after its first
 * character. SendSync blocks its caller until OnMessageCallback sees a reply carrying that id,
 * while SendAsync replies and any unmatched messages are routed by id to RegistedCallback or to
 * one-shot AsyncCallback handlers. All state is static and shared, so SetScheduler and
 * LoadWebsocketSO are expected before init, and Destroy tears down the receive task, the client
 * and the timer.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.Seal
{
    public class WebsocketConnection
    {
        /// <summary>
        /// Holds the string passed to OnInitCallback on the latest successful connect, and stays
        /// empty until then.
        /// </summary>
        public static string SealayerVersion = "";
        /// <summary>
        /// Long-lived handlers keyed by the "id" of incoming messages. "SetSealInitCallback" is
        /// also looked up here to report a successful connect.
        /// </summary>
        private static ConcurrentDictionary<String, ReceiveDelegate> RegistedCallback = new ConcurrentDictionary<string, WebsocketConnection.ReceiveDelegate>();
        /// <summary>
        /// One-shot handlers keyed by the id that SendAsync generated. sendDataToMainThread removes
        /// each one after calling it.
        /// </summary>
        private static ConcurrentDictionary<String, ReceiveDelegate> AsyncCallback = new ConcurrentDictionary<string, WebsocketConnection.ReceiveDelegate>();
        public delegate string ReceiveDelegate(LitJson.JsonData InValue);

        private static readonly object wsMutex = new object();
        /// <summary>
        /// SyncMutex, bSyncMode, SyncModeID and JObjectSyncModeRsp form the reply channel for
        /// SendSync calls made on GuiThread; OnMessageCallback fills the response and pulses this
        /// monitor.
        /// </summary>
        private static readonly object SyncMutex = new object();

        private static Boolean bSyncMode = false;
        /// <summary>
        /// Full id, random part plus "Thread:" plus the managed thread id, of the GUI-thread
        /// SendSync that is waiting; a reply is matched only against this string.
        /// </summary>
        private static String SyncModeID = "";

        /// <summary>
        /// The fields ending in "A" are the same reply channel for SendSync calls from any thread
        /// other than GuiThread.
        /// </summary>
        private static readonly object SyncMutexA = new object();
        /// <summary>
        /// There is only one "A" channel, so SendSync holds this lock for the whole call on non-GUI
        /// threads to let only one such request be outstanding at a time.
        /// </summary>
        private static readonly object SendSyncMutexA = new object();

        private static Boolean bSyncModeA = false;
        private static String SyncModeIDA = "";

        private static LitJson.JsonData JObjectSyncModeRsp;
        private static LitJson.JsonData JObjectSyncModeRspA;

        /// <summary>
        /// Set by the first OnInitCallback and cleared only by Destroy; it decides whether init
        /// runs and whether later init callbacks are treated as reconnects.
        /// </summary>
        private static Boolean bConnected = false;
        /// <summary>
        /// Counts OnCloseCallback calls since the last OnInitCallback or Destroy; the value 1 marks
        /// the first close of a live connection and forces RetryConnect to reconnect.
        /// </summary>
        private static Int32 iRestartTime = 0;

        /// <summary>
        /// Auto-reset event that OnMessageCallback sets once per message and that Destroy sets to
        /// wake StartReceive so it can see the cancellation.
        /// </summary>
        private static EventWaitHandle waitHandle;
        /// <summary>
        /// Records that the first connect attempt has happened; from then on RetryConnect closes
        /// the previous client before each new StartConnect.
        /// </summary>
        private static Boolean bFirstTimeConnect = false;

        /// <summary>
        /// Handshake flags for SendSync: the caller sets one after starting its background task,
        /// and that task spins until it sees the flag, clears it and only then sends.
        /// </summary>
        private static Boolean bSyncStart = false;
        private static Boolean bSyncStartA = false;

        /// <summary>
        /// Scheduler for the continuations that deliver the init callback and most incoming
        /// messages, and the thread that SendSync compares callers against to pick a reply channel.
        /// </summary>
        private static TaskScheduler scheduler = null;
        private static Thread GuiThread = null;

        private static String strAppName = "";

        private static CancellationTokenSource cancelTokenSource = null;

        /// <summary>
        /// Kept in static fields so the same delegate objects stay referenced and are passed on
        /// every StartConnect, including the ones made by retry timers.
        /// </summary>
        private static Interop.WebSockets.WebCommandCallback _OnInitCallback;
        private static Interop.WebSockets.WebCommandCallback _ONMESSAGECallback;
        private static Interop.WebSockets.WebCommandCallback _ONERRORCallback;
        private static Interop.WebSockets.WebCommandCallback _OnCloseCallback;

        private static global::System.Threading.Timer timer = null;
        /// <summary>
        /// Gate for RetryConnect2: it is false while a RetryConnect call runs, or after
        /// RetryConnect reported that the connection is up, so timer ticks then do nothing.
        /// </summary>
        private static Boolean bTimerCBResult = true;
        /// <summary>
        /// Guards stopping and disposing the retry timer inside OnInitCallback.
        /// </summary>
        private static global::System.Threading.Mutex timerMutex = new global::System.Threading.Mutex();

        /// <summary>
        /// Must be called before a connection succeeds and before SendSync, since OnInitCallback
        /// passes scheduler to ContinueWith and SendSync reads GuiThread.ManagedThreadId.
        /// </summary>
        public static void SetScheduler(TaskScheduler Scheduler,Thread UIThread)
        {
            scheduler = Scheduler;
            GuiThread = UIThread;
        }

        /// <summary>
        /// An empty name is only logged. TryAdd leaves an existing entry untouched, so the first
        /// handler registered under a name is kept and later ones are ignored.
        /// </summary>
        public static void SetCallback(String CallbackName, ReceiveDelegate CbFunc)
        {
            try
            {
                if (CallbackName == "")
                {
                    SealLogger.E("SetCallback - Input ModuleName to get Response!!!");
                }
                else
                {
                    SealLogger.E("SetCallback - Registe Callback + " + CallbackName);
                        SealLogger.D("SetScheduler  RegistedCallback.Count = " + RegistedCallback.Count);
                        RegistedCallback.TryAdd(CallbackName, CbFunc);                   
                }

            }
            catch (Exception e)
            {
                SealLogger.E("SetCallback - Registe Callback error = " + e);
                RegistedCallback.TryAdd(CallbackName, CbFunc);
            }
        }

        /// <summary>
        /// Stores AppName for later StartConnect calls, so it has to run before init.
        /// </summary>
        public static void LoadWebsocketSO(String AppName)
        {
            SealLogger.E("WebsocketConnection - LoadWebsocketSO sealayer version is : 20181126.1");
            SealLogger.E("WebsocketConnection - LoadWebsocketSO AppName = " + AppName);
            strAppName = AppName;
            Interop.WebSockets.LoadWebsocketSO();
            SealLogger.E("WebsocketConnection - LoadWebsocketSO OUT");
        }

        /// <summary>
        /// Does nothing while bConnected is true. Otherwise it creates empty reply holders for both
        /// SendSync channels and starts a timer whose first tick is immediate and then repeats
        /// every 500 ms until OnInitCallback stops it.
        /// </summary>
        public static void init()
        {
            if (bConnected == false)
            {
                SealLogger.D("WebsocketConnection - init Start");
                JObjectSyncModeRsp = new LitJson.JsonData();
                JObjectSyncModeRspA = new LitJson.JsonData();

                _OnInitCallback = OnInitCallback;
                _ONMESSAGECallback = OnMessageCallback;
                _ONERRORCallback = OnErrorCallback;
                _OnCloseCallback = OnCloseCallback;

                timerMutex = new global::System.Threading.Mutex();
                bTimerCBResult = true;
                SealLogger.E("WebsocketConnection - init Start Timer");
                timer = new global::System.Threading.Timer(RetryConnect2, null, 0, 500);

            }
            else
            {
                SealLogger.E("WebsocketConnection - Already Connected");
            }

        }

        /// <summary>
        /// Runs on timer threads. bTimerCBResult is set false before RetryConnect and then takes
        /// its return value, so a true result lets the next tick retry and a false result makes
        /// every later tick a no-op.
        /// </summary>
        public static void RetryConnect2(object state)
        {
            SealLogger.E("RetryConnect2 - IN");
            if (bTimerCBResult)
            {
                bTimerCBResult = false;
                bTimerCBResult = RetryConnect(state, null);
            }
            else
            {
                SealLogger.E("RetryConnect2 - bTimerCBResult == false");
            }
        }

        /// <summary>
        /// Returns false only when a connection already exists and no restart is pending, which
        /// makes RetryConnect2 stop retrying. It returns true after starting a new connect, and
        /// also after an exception, so retries go on.
        /// </summary>
        public static Boolean RetryConnect(Object obj, EventArgs e)
        {
            try
            {
                SealLogger.E("RetryConnect - IN");
                Boolean bWebsocketConnected = Interop.WebSockets.GetWebsocketConnectStatus();

                SealLogger.D("RetryConnect - bWebsocketConnected = " + bWebsocketConnected.ToString());
                SealLogger.D("RetryConnect - bConnected = " + bConnected.ToString());
                // Reconnects when neither the local flag nor the native status reports a
                // connection, or when iRestartTime is 1, meaning one close happened after a
                // successful init. For example, bConnected true, native status true and
                // iRestartTime 1 still reconnects.
                if (!(bConnected || bWebsocketConnected) || iRestartTime == 1)
                {
                    if (bFirstTimeConnect == false)
                    {
                        SealLogger.E("RetryConnect - don't call WebSockets.CloseClient in the first time connect to avoid WebsocketWrapper crash issue!!");
                        bFirstTimeConnect = true;
                    }
                    else
                    {
                        SealLogger.E("RetryConnect - CloseClient");
                        Interop.WebSockets.CloseClient();
                    }

                    SealLogger.E("RetryConnect - seal websocket connect fail,try to connect again!!!");
                    // StartConnect only begins the attempt. Success is reported later through
                    // OnInitCallback, and until then the timer keeps calling this path every 500
                    // ms.
                    Interop.WebSockets.StartConnect(strAppName, _OnInitCallback, _ONMESSAGECallback, _ONERRORCallback, _OnCloseCallback);
                    SealLogger.E("RetryConnect - StartConnect ...");
                }
                else
                {
                    SealLogger.E("RetryConnect - already connect success,stop the timer!");                   
                    return false;
                }
            }
            catch (Exception e2)
            {
                SealLogger.E("RetryConnect - Exception = " + e2);
            }
            return true;
        }

        public static Boolean CheckSealInitStatus()
        {
            SealLogger.E("CheckSealInitStatus = "+bConnected);
            return bConnected;
        }

        /// <summary>
        /// Called on connect success. The first time, it sets bConnected, stops the retry timer,
        /// starts StartReceive and reports initData to "SetSealInitCallback" on scheduler. On later
        /// calls, as reconnects, it only stops the timer and returns, so the init handler runs once
        /// per Destroy cycle.
        /// </summary>
        public static void OnInitCallback(String strResult)
        {                 
            try
            {
                SealLogger.E("OnInitCallback strResult = " + strResult);
                LitJson.JsonData initData = new LitJson.JsonData();
                initData["sealayer_version"] = strResult;
                SealayerVersion = strResult;

                // Resetting the close count lets the next OnCloseCallback be counted as the first
                // close and start a new retry timer.
                iRestartTime = 0;
                SealLogger.E("OnInitCallback - IN bConnected = " + bConnected);
                if (bConnected)
                {
                    SealLogger.E("OnInitCallback - already Connected,don't send event again!");
                    timerMutex.WaitOne();
                    if (timer != null)
                    { 
                        SealLogger.E("WebsocketConnection - Stop timer");
                        // Change(-1, -1) stops further ticks before Dispose; timer is set to null
                        // so Destroy and the reconnect branch do not touch it again.
                        timer.Change(-1, -1);
                        SealLogger.D("WebsocketConnection - Dispose timer");
                        timer.Dispose();
                        timer = null;
                    }        
                    timerMutex.ReleaseMutex();
                    return;
                }
                else
                {
                    bConnected = true;
                }        
                

                timerMutex.WaitOne();
                if (timer != null)
                {
                    SealLogger.E("WebsocketConnection - Stop timer");
                    timer.Change(-1, -1);
                    SealLogger.D("WebsocketConnection - Dispose timer");
                    timer.Dispose();
                    timer = null;
                }
                timerMutex.ReleaseMutex();

                // The token source is cancelled by Destroy; StartReceive checks it after each
                // wake-up.
                cancelTokenSource = new CancellationTokenSource();
                Task.Factory.StartNew(() => StartReceive(),cancelTokenSource.Token);    
                // The empty task only exists so the continuation can be queued on scheduler, which
                // puts the init callback on that scheduler's thread.
                Task.Factory.StartNew(() =>
                {
                    SealLogger.D("seal init success");                  
                }).ContinueWith(task =>
                {
                    SealLogger.E("send seal init callback");
                    if (RegistedCallback.ContainsKey("SetSealInitCallback"))
                    {
                        SealLogger.E("send seal init callback");
                        RegistedCallback["SetSealInitCallback"](initData);
                    }
                }, scheduler);

            }
            catch (Exception e)
            {
                SealLogger.E("OnInitCallback - Exception = " + e);
         
            }


        }

        public static void OnErrorCallback(String strResult)
        {
            SealLogger.D("OnErrorCallback - IN ");
        }

        /// <summary>
        /// Only the first close after a successful init starts reconnecting. If bConnected is
        /// false, or iRestartTime is already 2 or more, the call returns. For example, init, close
        /// gives 1 and a timer starts, and a second close before the next init gives 2 and is
        /// skipped.
        /// </summary>
        public static void OnCloseCallback(String strResult)
        {
            iRestartTime = iRestartTime + 1;
            SealLogger.D("OnCloseCallback - IN iRestartTime = "+iRestartTime);
            if (bConnected == false || iRestartTime != 1)
            {
                SealLogger.D("OnCloseCallback already destroy,skip!");
                return;
            }
            else
            {
                
                // Re-arms the same 500 ms retry loop as init. bTimerCBResult is reset because
                // RetryConnect left it false when it stopped the previous timer.
                Task.Factory.StartNew(()=>
                {
                    SealLogger.D("reconnect websocket !!");
                    bTimerCBResult = true;
                    timer = new global::System.Threading.Timer(RetryConnect2, null, 0, 500);                    
                });
                
            }
        }

        /// <summary>
        /// Returns the result of CloseClient, or false when there was no connection. Clearing
        /// bConnected and cancelling before waitHandle.Set lets the StartReceive loop see the
        /// cancellation when it wakes and exit.
        /// </summary>
        public static Boolean Destroy()
        {
            iRestartTime = 0;
            Boolean bCloseClientRes = false;
            try
            {
                SealLogger.E("WebsocketConnection - Destroy IN ");
                // After this the mutex cannot be used again until init creates a new one.
                timerMutex?.Dispose();

                if (bConnected)
                {
                    SealLogger.D("WebsocketConnection - Destroy receive task!!!");
                    bConnected = false;
                    cancelTokenSource.Cancel();     
                    waitHandle?.Set();     
                    bCloseClientRes = Interop.WebSockets.CloseClient();
                }

                if (timer != null)
                {
                    SealLogger.D("WebsocketConnection - dispose timer");
                    timer.Change(-1, -1);
                    timer.Dispose();
                    timer = null;
                }               
                SealLogger.D("WebsocketConnection - Destroy End \n");
            }
            catch (Exception e)
            {
                SealLogger.E("OnInitCallback - Exception = " + e);
            }
            return bCloseClientRes;
        }

        /// <summary>
        /// Appends random.Next(chars.Length) in uppercase hex until there are at least length
        /// characters. For a 40-character message, values 0 to 39 give "0" to "27", so the id ends
        /// with 8 or 9 characters. An empty chars gives Next(0), which is 0, so the id is
        /// "00000000".
        /// </summary>
        private static string GetUniqueId(String chars, int length = 8)
        {
            Random random = new Random();
            StringBuilder builder = new StringBuilder();
            while (builder.Length < length)
            {
                builder.Append(random.Next(chars.Length).ToString("X"));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Blocks until the reply whose id matches this request arrives, then returns its "rsp"
        /// value as text. The result is "" when there is no rsp, and "error" when an exception is
        /// thrown. On GuiThread the wait is at most 8000 ms, while other threads wait with no
        /// limit.
        /// </summary>
        public static String SendSync(String SendMessage)
        {
            String strResultRet = "";
            Boolean bLockedA = false;

            try
            {
                strResultRet = "";
                SealLogger.E("WebsocketConnection - SendSync SendMessage = " + SendMessage);
                Int32 CurrentThreadId = Thread.CurrentThread.ManagedThreadId;
                if (CurrentThreadId != GuiThread.ManagedThreadId)
                {
                    Monitor.Enter(SendSyncMutexA, ref bLockedA);
                }
                // The background task waits for the caller's flag before registering the id and
                // sending. The caller sets that flag just before taking the channel lock, which
                // makes it likely that the caller is already waiting on the monitor when the
                // reply's Pulse comes.
                Task.Run(() =>
                {
                    SealLogger.D("WebsocketConnection - SendSync Start");
                    if (CurrentThreadId == GuiThread.ManagedThreadId)
                    {
                        while (true)
                        {
                            Thread.Sleep(2);
                                SealLogger.E("WebsocketConnection - bSyncStart = " + bSyncStart);
                                if (bSyncStart)
                                {
                                    SealLogger.E("WebsocketConnection - start to send message!");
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
                                SealLogger.E("WebsocketConnection - bSyncStartA = " + bSyncStartA);
                                if (bSyncStartA == true)
                                {
                                    SealLogger.E("WebsocketConnection - start to send message!");
                                    bSyncStartA = false;
                                    break;
                                }
                        }
                    }

                    String uniqueID = GetUniqueId(SendMessage,8);
                    // Inserts the id after the first character, assumed to be the opening brace.
                    // For example, {"a":1} sent from thread 5 becomes
                    // {"id":"1B3A0F2CThread:5","a":1}.
                    String FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + uniqueID + "Thread:" + CurrentThreadId.ToString() + "\",");
                    SealLogger.E("WebsocketConnection - SendSync FinalSendMessage = " + FinalSendMessage);

                    if (CurrentThreadId == GuiThread.ManagedThreadId)
                    {
                        SealLogger.E("WebsocketConnection - it's main thread sync call!");
                        bSyncMode = true;
                        SyncModeID = uniqueID + "Thread:" + CurrentThreadId.ToString();
                    }
                    else
                    {
                        SealLogger.E("WebsocketConnection - it's another thread sync call!");
                        bSyncModeA = true;
                        SyncModeIDA = uniqueID + "Thread:" + CurrentThreadId.ToString();
                    }

                    Send(FinalSendMessage);
                });

                SealLogger.D("WebsocketConnection - SendSync 111");
                if (CurrentThreadId == GuiThread.ManagedThreadId)
                {
                    SealLogger.D("WebsocketConnection - Main thread SendSync 11111");
                    bSyncStart = true;
                    lock (SyncMutex)
                    {
                        SealLogger.E("WebsocketConnection -  Main thread SendSync 222");
                        // A reply already stored in the holder means the pulse came before this
                        // thread reached Wait, so the wait is skipped rather than missing that
                        // pulse.
                        if (JObjectSyncModeRsp.ContainsKey("rsp"))
                        {
                            SealLogger.E("WebsocketConnection -  Main thread SendSync already get response,just return!!");
                        }
                        else
                        {
                            // On timeout bSyncMode is cleared so a late reply is no longer matched
                            // to this call; with no rsp stored the result is then "".
                            if (!Monitor.Wait(SyncMutex, 8000))
                            {
                                bSyncMode = false;
                            }
                            SealLogger.E("WebsocketConnection -  Main thread SendSync 333");
                        }

                        // A null or missing rsp maps to None and so to an empty string.
                        LitJson.JsonType type = JObjectSyncModeRsp.GetValue("rsp")?.GetJsonType() ?? LitJson.JsonType.None;
                        SealLogger.E("WebsocketConnection -  Main thread SendSync JsonType = " + type);
                        if (type == LitJson.JsonType.None)
                        {
                            strResultRet = "";
                        }
                        else if (type == LitJson.JsonType.Int)
                        {
                            Int32 iRsp = (Int32)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Main thread SendSync int iRsp = " + iRsp);
                            // en-US formatting keeps numeric results independent of the device
                            // culture. For example, a Double 1.5 becomes "1.5", not "1,5".
                            strResultRet = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (type == LitJson.JsonType.Double)
                        {
                            Double iRsp = (Double)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Main thread SendSync Double iRsp = " + iRsp);
                            strResultRet = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (type == LitJson.JsonType.Long)
                        {
                            Int64 iRsp = (Int64)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Main thread SendSync Long iRsp = " + iRsp);
                            strResultRet = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (type == LitJson.JsonType.Boolean)
                        {
                            Boolean bRsp = (Boolean)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Main thread SendSync bool bRsp = " + bRsp);
                            strResultRet = bRsp.ToString();
                        }
                        else
                        {
                            strResultRet = JObjectSyncModeRsp.GetValue("rsp").ToString();
                        }

                        SealLogger.E("WebsocketConnection -  Main thread SendSync Ret = " + strResultRet);
                        // Clearing the holder makes the ContainsKey check above start empty for
                        // the next GUI-thread SendSync.
                        JObjectSyncModeRsp.Clear();
                    }

                }
                else
                {
                    SealLogger.D("WebsocketConnection - Other thread SendSync 11111");
                    bSyncStartA = true;
                    lock (SyncMutexA)
                    {
                        SealLogger.E("WebsocketConnection - Other thread SendSync 222");
                        if (JObjectSyncModeRspA.ContainsKey("rsp"))
                        {
                            SealLogger.E("WebsocketConnection -  Other thread SendSync already get response,just return!!");
                        }
                        else
                        {
                            // Unlike the GUI path, this wait has no timeout and bSyncModeA stays
                            // set until a matching reply or a "Not Support Module Name" message
                            // arrives.
                            Monitor.Wait(SyncMutexA);
                            SealLogger.E("WebsocketConnection - Other thread SendSync 333");
                        }

                        LitJson.JsonType type = JObjectSyncModeRspA.GetValue("rsp")?.GetJsonType() ?? LitJson.JsonType.None;
                        SealLogger.E("WebsocketConnection -  Other thread SendSync JsonType = " + type);
                        if (type == LitJson.JsonType.None)
                        {
                            strResultRet = "";
                        }
                        else if (type == LitJson.JsonType.Int)
                        {
                            Int32 iRsp = (Int32)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
                            strResultRet = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (type == LitJson.JsonType.Double)
                        {
                            Double iRsp = (Double)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
                            strResultRet = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (type == LitJson.JsonType.Long)
                        {
                            Int64 iRsp = (Int64)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
                            strResultRet = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (type == LitJson.JsonType.Boolean)
                        {
                            Boolean bRsp = (Boolean)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("WebsocketConnection -  Other thread SendSync bool bRsp = " + bRsp);
                            strResultRet = bRsp.ToString();
                        }
                        else
                        {
                            strResultRet = JObjectSyncModeRspA.GetValue("rsp").ToString();
                        }

                        SealLogger.E("WebsocketConnection -  Other thread SendSync Ret = " + strResultRet);
                        // Clearing the holder makes the ContainsKey check above start empty for
                        // the next non-GUI SendSync.
                        JObjectSyncModeRspA.Clear();
                    }
                }


                SealLogger.E("WebsocketConnection - SendSync End \n");    
            }
            catch (Exception e)
            {
                SealLogger.E("WebsocketConnection - SendSync error = " + e);
                strResultRet = "error";
            }
            finally
            {
                // Only non-GUI callers took SendSyncMutexA, so only they release it here.
                if (bLockedA)
                {
                    Monitor.Exit(SendSyncMutexA);
                }
            }

            return strResultRet;
        }

        /// <summary>
        /// The id has no thread suffix. With a callback, the reply carrying that id is delivered
        /// once through AsyncCallback on scheduler. Without one, the reply goes to a
        /// RegistedCallback entry of the same id, if any, or is only logged.
        /// </summary>
        public static void SendAsync(String SendMessage, ReceiveDelegate CbFunc = null)
        {
            SealLogger.E("WebsocketConnection - SendAsync Start");
            String uniqueID = GetUniqueId(SendMessage, 8);
            String FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + uniqueID + "\",");


            if (CbFunc != null)
            {
                AsyncCallback[uniqueID] = CbFunc;
            }

            Send(FinalSendMessage);

            SealLogger.D("WebsocketConnection - SendAsync End \n");
        }

        public static void Send(String SendMessage)
        {
            SealLogger.D("WebsocketConnection - Send Start \n");
            Interop.WebSockets.SendMessage(SendMessage);
            SealLogger.D("WebsocketConnection - Send End \n");
        }

        /// <summary>
        /// The loop wakes once for each waitHandle.Set and only logs; message data is handled in
        /// OnMessageCallback. It exits after Destroy cancels the token and sets the event.
        /// </summary>
        static async Task StartReceive()
        {
            SealLogger.D("Start Receive ...");

            waitHandle = new AutoResetEvent(false);
            try
            {
                while (!cancelTokenSource.IsCancellationRequested)
                {
                    SealLogger.E("Start while ...");
                    waitHandle.WaitOne();         
                    SealLogger.E("receive one message ");        
                }
                SealLogger.E("app destroyed,this task will stop!!! cancelTokenSource.IsCancellationRequested = "+ cancelTokenSource.IsCancellationRequested);
            }
            catch (Exception ex)
            {
                SealLogger.E("StartReceive error = \n " + ex);
            }
        }

        /// <summary>
        /// Runs for every incoming message. A reply whose id matches a pending SendSync is stored
        /// and pulsed to that waiter, and the main channel is checked before the other-thread
        /// channel. Every other message goes to sendDataToMainThread. Unparsable input is dropped.
        /// </summary>
        public static void OnMessageCallback(String strResult)
        {
            SealLogger.E("OnMessageCallback - IN strResult = " + strResult);

            

            try
            {
                waitHandle?.Set();

                LitJson.JsonData res = JsonHelper.ConvertJsonObject(strResult);
                if (res == null)
                {                 
                    SealLogger.E("ConvertJsonObject return null");
                    return;
                }

                SealLogger.E("OnMessageCallback - IN 111 res = " + res.ToString());
                SealLogger.E("OnMessageCallback - IN 111 bSyncMode = " + bSyncMode);
                SealLogger.E("OnMessageCallback - IN 111 bSyncModeA = " + bSyncModeA);

                // An rsp containing "Not Support Module Name" is given to whichever SendSync
                // channel is pending, without checking its id, and is never passed to the
                // registered handlers.
                if (res["rsp"] != null && res["rsp"].ToString().Contains("Not Support Module Name"))
                {
                    if (bSyncMode)
                    {
                        lock (SyncMutex)
                        {
                        JObjectSyncModeRsp = res;
                        SealLogger.D("WebsocketConnection - main thread Monitor.Pulse");
                        bSyncMode = false;
                        Monitor.Pulse(SyncMutex);
                        }
                         
                    }
                    else if (bSyncModeA)
                    {
                        lock (SyncMutexA)
                        {
                        JObjectSyncModeRspA = res;
                        SealLogger.D("WebsocketConnection - another thread Monitor.Pulse");
                        bSyncModeA = false;
                        Monitor.Pulse(SyncMutexA);
                        }
                    }
                    

                    SealLogger.D("WebsocketConnection - call api fail!");
                    return;
                }

               


                // Clearing the mode flag inside the lock, before Pulse, keeps a second message
                // with the same id from overwriting the stored reply.
                if (bSyncMode && res["id"] != null && res["id"].ToString() == SyncModeID)
                {
                    SealLogger.E("WebsocketConnection - Receive main thread SyncMode");
                    lock (SyncMutex)
                    {
                        JObjectSyncModeRsp = res;
                        SealLogger.D("WebsocketConnection - main thread Monitor.Pulse");
                        bSyncMode = false;
                        Monitor.Pulse(SyncMutex);
                    }
                    SealLogger.E("WebsocketConnection - Receive SyncMode end");

                }
                else if (bSyncModeA && res["id"] != null && res["id"].ToString() == SyncModeIDA)
                {
                    SealLogger.E("WebsocketConnection - Receive another thread SyncMode");
                    lock (SyncMutexA)
                    {
                        JObjectSyncModeRspA = res;
                        SealLogger.D("WebsocketConnection - another thread Monitor.Pulse");
                        bSyncModeA = false;
                        Monitor.Pulse(SyncMutexA);
                    }
                    SealLogger.E("WebsocketConnection - Receive SyncMode end");
                }
                else
                {
                    SealLogger.D("OnMessageCallback - IN 222");
                    sendDataToMainThread(res);
                }

            }
            catch (Exception e)
            {
                SealLogger.E("OnMessageCallback - error = " + e);
            }
        }


        /// <summary>
        /// Messages with req "csfRequestList", or with id "RestResponse" or "SearchHelperResponse",
        /// go to RegistedCallback by their id on a thread-pool task. All others are handled on
        /// scheduler: RegistedCallback is tried first, then the one-shot AsyncCallback.
        /// </summary>
        private static void sendDataToMainThread(LitJson.JsonData response)
        {
            try
            {
                SealLogger.D("sendDataToMainThread 000");

                if (response.ContainsKey("req") && response["req"].ToString() == "csfRequestList" ||
                     response.ContainsKey("id") && response["id"].ToString() == "RestResponse" ||
                     response.ContainsKey("id") && response["id"].ToString() == "SearchHelperResponse")
                {
                    Task.Factory.StartNew(() => {

                        SealLogger.E("WebsocketConnection - StartReceive received id = " + response.GetValue("id").ToString());
                        // The lookup uses the "id" field even when the message was selected by its
                        // "req" field.
                        if (RegistedCallback.ContainsKey(response.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - RegistedCallback!");
                            RegistedCallback[response.GetValue("id").ToString()](response);

                        }
                        else
                        {
                            SealLogger.E("sendDataToMainThread - didn't find receive function \n");
                        }
                    });
                }
                else
                {
                    SealLogger.D("sendDataToMainThread 111");
                    Task.Factory.StartNew(() => {
                        SealLogger.D("Start while unused task");
                        LitJson.JsonData res = response;
                        return res;
                    }).ContinueWith(task =>
                    {
                        LitJson.JsonData res2 = task.Result;

                        SealLogger.D("sendDataToMainThread res2 = "+ res2.ToString());
                        SealLogger.E("WebsocketConnection - StartReceive received id = " + res2.GetValue("id").ToString());
                        if (RegistedCallback.ContainsKey(res2.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - RegistedCallback!");
                            RegistedCallback[res2.GetValue("id").ToString()](res2);

                        }
                        else if (AsyncCallback.ContainsKey(res2.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - AsyncCallback!");
                            AsyncCallback[res2.GetValue("id").ToString()](res2);
                            SealLogger.D("StartReceive - AsyncCallback 00");
                            ReceiveDelegate CBTemp;
                            // Removing the entry after the call makes each SendAsync callback run
                            // at most once; a second reply with the same id falls through to the
                            // "didn't find" branch.
                            AsyncCallback.TryRemove(res2.GetValue("id").ToString(), out CBTemp);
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
