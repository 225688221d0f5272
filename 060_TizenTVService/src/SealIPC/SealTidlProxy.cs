/*
 * Carries JSON request strings to a remote service over an RPC port message proxy and routes the
 * JSON replies back to callers. init wires the proxy's connect, disconnect and message events. On
 * connect, OnInitCallback marks the link up, starts a background wait loop and posts the init
 * callback to the scheduler given by SetScheduler. Both message handlers pass each reply to
 * OnMessageCallback. It either wakes a blocked SendSync caller whose request id matches, or hands
 * the reply to sendDataToMainThread to find a named or one-shot callback. All state is static and
 * shared, so SetScheduler must run before SendSync, and init must complete before any send.
 */
using System;
using System.Threading;
using System.Collections.Concurrent;
using Tizen.Applications;
using Tizen.Applications.RPCPort;
using Tizen.TV.Service.SealIPC.MessageProxy.Proxy;
using Tizen.TV.Service.Seal;
using LitJson;
using System.Threading.Tasks;
using System.Text;
using System.Globalization;

namespace Tizen.TV.Service.SealIPC
{

    /// <summary>
    /// All members are static, so every caller shares one connection, one GUI-thread sync channel
    /// and one other-thread sync channel.
    /// </summary>
    internal class SealTidlProxy
    {

        /// <summary>
        /// Reply slot for a SendSync call made on the GUI thread. OnMessageCallback replaces it
        /// with the matching reply, and SendSync clears it after reading, because a leftover "rsp"
        /// key would make the next call return at once.
        /// </summary>
        private static JsonData JObjectSyncModeRsp;
        /// <summary>
        /// SyncCallMutexA keeps non-GUI SendSync calls one at a time, so this single slot serves
        /// all of them.
        /// </summary>
        private static JsonData JObjectSyncModeRspA;                /* for other thread sync mode get response*/
        /// <summary>
        /// Created by StartReceive, so it stays null until the receive task runs, hence the ?.
        /// calls elsewhere. OnMessageCallback sets it once per message, and Destroy sets it after
        /// cancelling.
        /// </summary>
        private static EventWaitHandle waitHandle;
        /// <summary>
        /// Null before init and after Destroy; Send touches it only after checking bConnected.
        /// </summary>
        private static Message _msg = null;

        /// <summary>
        /// Holds the text of the object passed to the Connected handler, captured in
        /// OnInitCallback.
        /// </summary>
        public static string SealayerVersion = "";
        /// <summary>
        /// Long-lived handlers keyed by name or by reply id, never removed here. The key
        /// "SetSealInitCallback" receives the connect notification.
        /// </summary>
        private static ConcurrentDictionary<string, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate> RegistedCallback = new ConcurrentDictionary<string, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate>();
        /// <summary>
        /// One-shot handlers keyed by the unique id that SendAsync put into the request; each is
        /// removed right after its reply is delivered.
        /// </summary>
        private static ConcurrentDictionary<string, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate> AsyncCallback = new ConcurrentDictionary<string, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate>();
        private static readonly object wsMutex = new object();
        private static readonly object SyncMutex = new object();
        /// <summary>
        /// True while a GUI-thread SendSync waits for the reply whose id equals SyncModeID.
        /// OnMessageCallback clears it when it delivers that reply.
        /// </summary>
        private static bool bSyncMode = false;
        private static string SyncModeID = "";
        private static readonly object SyncMutexA = new object();
        /// <summary>
        /// Same pair for the pending non-GUI SendSync call.
        /// </summary>
        private static bool bSyncModeA = false;
        private static string SyncModeIDA = "";
        /// <summary>
        /// Set by the sending task when Send throws for a non-GUI caller. The waiting caller then
        /// skips or leaves Monitor.Wait and raises an error instead of blocking with no time limit.
        /// </summary>
        private static bool bSendFailA = false;
        /// <summary>
        /// Held by non-GUI callers for the whole of SendSync, serialising them because they share
        /// one slot, one flag and one id.
        /// </summary>
        private static readonly object SyncCallMutexA = new object();
        /// <summary>
        /// Set in OnInitCallback and cleared by the Disconnected handler and by Destroy; Send
        /// refuses to run while it is false.
        /// </summary>
        private static bool bConnected = false;
        /// <summary>
        /// Counts close events since the last connect. Only the first close (value 1) schedules a
        /// reconnect timer, and OnInitCallback and Destroy reset it to 0.
        /// </summary>
        private static int iRestartTime = 0;
        /// <summary>
        /// Only distinguishes the first RetryConnect call, for logging.
        /// </summary>
        private static bool bFirstTimeConnect = false;
        /// <summary>
        /// Start handshake: the SendSync caller sets the flag just before taking its lock, and the
        /// sending task spins until it sees true. This keeps the request from going out before the
        /// caller is about to wait.
        /// </summary>
        private static bool bSyncStart = false;
        private static bool bSyncStartA = false;
        /// <summary>
        /// Set by SetScheduler. The init callback and ordinary replies continue on this scheduler,
        /// and GuiThread decides which sync channel SendSync uses.
        /// </summary>
        private static TaskScheduler scheduler = null;
        private static Thread GuiThread = null;
        /// <summary>
        /// A new source is created per connection; Destroy cancels it to end StartReceive's loop.
        /// </summary>
        private static CancellationTokenSource cancelTokenSource = null;
        private static global::System.Threading.Timer timer = null;
        /// <summary>
        /// Guards stopping and disposing the timer in OnInitCallback; Destroy swaps in a fresh
        /// instance.
        /// </summary>
        private static Mutex timerMutex = new Mutex();
        /// <summary>
        /// Notification receiver passed to Register; init replaces it with one whose Received
        /// handler feeds OnMessageCallback.
        /// </summary>
        private static Message.NotifyCB _noti = new Message.NotifyCB(false);

        /// <summary>
        /// Must run before SendSync, which compares the caller's thread id with UIThread and
        /// returns "error" when none was set. Without a scheduler, the init notification and
        /// ordinary replies cannot be continued.
        /// </summary>
        public static void SetScheduler(TaskScheduler Scheduler, Thread UIThread)
        {
            scheduler = Scheduler;
            GuiThread = UIThread;
        }

        public static bool IsConnected()
        {
            return bConnected;
        }

        /// <summary>
        /// An empty name is rejected with a log. Duplicates are ignored, because TryAdd keeps the
        /// first handler stored under a name.
        /// </summary>
        public static void SetCallback(string CallbackName, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate CbFunc)
        {
            try
            {
                if (CallbackName == "")
                {
                    SealLogger.E("SetCallback - Input ModuleName to get Response!!!");
                    return;
                }

                SealLogger.D("SetCallback - Registe Callback + " + CallbackName);
                SealLogger.D("SetScheduler  RegistedCallback.Count = " + RegistedCallback.Count);
                RegistedCallback.TryAdd(CallbackName, CbFunc);
                
            }
            catch (Exception ex)
            {
                SealLogger.E("SetCallback - Registe Callback error = " + ex);
                /* try add again  (without UTILITY)*/
                RegistedCallback.TryAdd(CallbackName, CbFunc);
            }
        }

        /*
        init().
        - Create connection to SEAL Server
        */
        public static void init(string calledApp, int retryPeriod = 500)
        {
            // Builds a new proxy only when not connected; otherwise it logs and does nothing. Send
            // keeps throwing until the Connected handler has run OnInitCallback, so callers should
            // wait for the SetSealInitCallback handler before sending.
            if (bConnected == false)
            {
                SealLogger.D("TIDLProxy - init Start");
                // Fresh reply slots for both sync channels.
                JObjectSyncModeRsp = new JsonData();
                JObjectSyncModeRspA = new JsonData();           /* create for other thread sync mode */

                _msg = new Message("org.tizen.dseal");
                _noti = new Message.NotifyCB(false);
                // Replies that arrive as notifications carry their payload in the "result" item,
                // and only that item is passed on.
                _noti.Received += (sender, msg) =>
                {
                    SealLogger.D("TIDLProxy - _noti.Received");
                    /* get sealayer response callback in here*/
                    object res = msg.GetItem("result");
                    OnMessageCallback(res);

                };
                // Replies that arrive through MsgCB are handed to OnMessageCallback as they are.
                _msg.MsgCB += (msg) =>
                {
                    SealLogger.D("TIDLProxy - MsgCB");
                    /* get sealayer response callback in here*/
                    OnMessageCallback(msg);
                };
                // Marks the link up first, then registers calledApp with the notification receiver
                // so notification replies start to arrive.
                _msg.Connected += (sender, e) =>
                {
                    SealLogger.D("TIDLProxy - Connected");
                    /* Send dseal Connected signal to app*/
                    OnInitCallback(sender);
                    _msg.Register(calledApp, _noti);
                };
                // Clears bConnected before Unregister so Send rejects new requests at once.
                // Exceptions from Unregister are only logged.
                _msg.Disconnected += (sender, e) =>
                {
                    SealLogger.D("TIDLProxy - Disconnected");

                    try
                    {
                        if (bConnected == true)
                        {
                            SealLogger.D("TIDLProxy has connected, need unregister first");
                             bConnected = false;
                            _msg.Unregister();
                        }
                    }
                    catch (NotConnectedSocketException ex)
                    {
                        SealLogger.E(ex.ToString());
                    }
                    catch (Exception ex)
                    {
                        SealLogger.E(ex.ToString());
                    }
                };
                // Starts the connection; success is reported later, through the Connected handler.
                _msg.Connect();
            SealLogger.D("TIDLProxy - init Start Timer");
            }
            else
            {
                SealLogger.E("TIDLProxy - Already Connected");
            }

        }

        /// <summary>
        /// Timer callback scheduled by OnCloseCallback; it only logs.
        /// </summary>
        public static void ConnectSealServer(object state)
        {
            SealLogger.D("ConnectSealServer - IN");
        }

       /// <summary>
       /// Returns false once connected outside the first restart, which tells the caller retrying
       /// can stop. Otherwise it calls Connect again and returns true, also after an exception has
       /// been logged.
       /// </summary>
       public static Boolean RetryConnect(object obj, EventArgs e)
        {
            try
            {
                SealLogger.D("RetryConnect - IN");
                SealLogger.D("RetryConnect - bConnected = " + bConnected.ToString());
                // iRestartTime == 1 means one close was seen since the last connect, so a
                // reconnect is tried even while bConnected is still true.
                if (bConnected == false || iRestartTime == 1)
                {
                    if(bFirstTimeConnect == false)
                    {
                        SealLogger.E("RetryConnect - don't call WebSockets.CloseClient in the first time connect to avoid WebsocketWrapper crash issue!!" );
                        bFirstTimeConnect = true;
                    }
                    else
                    {
                        SealLogger.E("RetryConnect - seal websocket connect fail, CloseClient");
                    }
                    

                    SealLogger.D("RetryConnect - try to connect!!!");

                    _msg.Connect();
                    SealLogger.D("RetryConnect - StartConnect ...");

                }
                else
                {
                    SealLogger.E("RetryConnect - already connect success,stop the timer!");
                    return false;
                }
            }
            catch (Exception ex)
            {
                SealLogger.E("RetryConnect - Exception = " + ex);
            }
            return true;
        }

    public static Boolean CheckSealInitStatus()
        {
            // Same value as IsConnected, with a log line added.
            SealLogger.D("CheckSealInitStatus = " + bConnected.ToString() );
            return bConnected;
        }  

        /**
        connected callback
        */
        public static void OnInitCallback(object obj)
        {
            // Runs from the Connected handler with the sender as obj, whose text becomes the
            // sealayer_version value given to the init handler. A second call while already
            // connected only stops the reconnect timer and returns. The receive task and the init
            // notification therefore happen once per connection.
            SealLogger.D("OnInitCallback");

            try
            {

                // A null obj gives a null version.
                String? strResult = obj != null ? obj.ToString() : null;
                SealLogger.E("OnInitCallback strResult = " + strResult);
                JsonData initData = new JsonData();
                initData["sealayer_version"] = strResult;
                SealayerVersion = strResult;
                // Resetting the count after a connect lets a later close schedule a new reconnect.
                iRestartTime = 0;



                SealLogger.D("OnInitCallback - IN bConnected = " + bConnected.ToString());
                if(bConnected == true)
                {
                    SealLogger.D("OnInitCallback - already Connected,don't send event again!");

                    /* stop timer */
                    timerMutex.WaitOne();
                    // Both stop paths in this method hold timerMutex, so only one of them disposes
                    // the timer and nulls it.
                    if (timer != null)
                    {
                        SealLogger.D("TIDLProxy - Stop timer");
                        timer.Change(Timeout.Infinite, Timeout.Infinite);
                        SealLogger.D("TIDLProxy - Dispose timer");
                        timer.Dispose();
                        timer = null;
                    }
                    timerMutex.ReleaseMutex();

                    return;
                }


                // Set before the receive task starts and the init notification is posted, so a
                // handler that sends right away passes Send's check.
                bConnected = true;
                /* first get sealayer version, then notify the dseal to do init*/
                /* stop timer */
                timerMutex.WaitOne();
                if (timer != null)
                {
                    SealLogger.D("TIDLProxy - Stop timer"); ;
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    SealLogger.D("TIDLProxy - Dispose timer");
                    timer.Dispose();
                    timer = null;
                }
                timerMutex.ReleaseMutex();

                // Destroy cancels this token to end the receive loop.
                cancelTokenSource = new CancellationTokenSource();
                /* receive thread */

                Task.Factory.StartNew(() => { StartReceive(); }, cancelTokenSource.Token);

                // The continuation runs on the scheduler from SetScheduler, so the init handler
                // gets initData there. If SetScheduler was never called, ContinueWith throws on
                // the null scheduler and the exception is only logged. With no
                // "SetSealInitCallback" entry, nothing is sent.
                Task.Factory.StartNew(() => { SealLogger.D("dseal init success"); }).ContinueWith((task) => {
                    SealLogger.D("send dseal init callback");
                    if (RegistedCallback.ContainsKey("SetSealInitCallback"))
                    {
                        SealLogger.D("send dseal init callback");
                        RegistedCallback["SetSealInitCallback"](initData);
                    }

                }, scheduler);

            }
            catch (Exception ex)
            {
                SealLogger.E("OnInitCallback - Exception = " + ex);
            }

        }


        /**
        error callback
        */

        public static void OnErrorCallback(object obj)
        {
            // Only logs.
            SealLogger.D("OnErrorCallback - IN ");
        }

        /**
        close callback
        */

        public static void OnCloseCallback(object obj)
        {

            /* increate restart count */
            iRestartTime++;
            // Only the first close after a connect, and only while still marked connected,
            // schedules a reconnect. For example, closes that raise iRestartTime to 2 or 3 return
            // at once until OnInitCallback resets it to 0.
            SealLogger.D("OnCloseCallback - IN iRestartTime = " + iRestartTime);

            if (bConnected == false || iRestartTime != 1)
            {
                SealLogger.D("OnCloseCallback already destroy,skip!");
                return;
            }

            // The timer fires ConnectSealServer at once and then every 500 ms until OnInitCallback
            // or Destroy stops it.
            Task.Factory.StartNew(() => { SealLogger.D("reconnect websocket !!");
                /*  Interval（unit: one millisecond,must grent than 200）,  dueTime (unit: one millisecond) */
                timer = new global::System.Threading.Timer(new TimerCallback(ConnectSealServer), null, 0, 500);
            });

        }

        /*
        connection destory!!!
        */
        public static Boolean Destroy() {
            // Teardown runs only while connected, so a second call only stops the timer.
            // bConnected is cleared before Unregister so Send rejects new requests. The returned
            // value is false on every path.
            iRestartTime = 0;
            bool result = false;
            try {

                SealLogger.D("TIDLProxy - Destroy IN ");

                // Replaces the timer lock with a new Mutex that no thread owns.
                timerMutex?.Dispose();
                timerMutex = new Mutex();

                if (bConnected == true)
                { //Destroy cannot run two times

                    SealLogger.D("TIDLProxy - Destroy receive task!!!");

                    bConnected = false;

                     _msg.Unregister();
                    _msg.Dispose();
                    _msg = null;

                    /* need stop the start receive task ,other wise Destroy will wait forever */
                    cancelTokenSource.Cancel();


                    waitHandle?.Set(); /* receive task do not have input,will block forever, so must be call waitHandle.Set(); */

     
                }

                if(timer != null)
                {
                    SealLogger.D("TIDLProxy - dispose timer");
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    timer.Dispose();
                    timer = null;
                }


                SealLogger.D("TIDLProxy - Destroy End \n");
            } catch (Exception ex) {
                SealLogger.E("OnInitCallback - Exception = " + ex);
            }
            return result;
        }

        /**
        generate a unique string id
        */
        static string GetUniqueId(string chars, int length = 8)
        {
            // Appends the hex form of random numbers below chars.Length until at least length
            // characters exist; only the length of chars is used. For example, a 20-character
            // message gives values 0 to 19, written "0" to "13", so the id has 8 or 9 characters.
            // A message of zero or one character gives only zeros.
            Random rnd = new Random();
            StringBuilder builder = new StringBuilder();
            while (builder.Length < length)
            {
                builder.Append(rnd.Next(chars.Length).ToString("X"));
            }
            return builder.ToString();
        }


        /**
        Send module (without registered callback function)
        */
        public static string SendSync(string ClassName, string SendMessage)
        {

            // Blocks the caller until the reply with the matching id arrives and returns its "rsp"
            // value as text; any exception inside gives "error". The GUI thread waits at most 8000
            // ms and gets "" on timeout. Other threads wait with no limit until a reply or a send
            // failure. Sending happens on a pool task so the caller can already be waiting inside
            // its lock when the reply comes back.
            string strResult;
            bool bLockedA = false;
            try {
                strResult = "";
                SealLogger.D("TIDLProxy - SendSync SendMessage = " + SendMessage);

                int currentThreadId = Thread.CurrentThread.ManagedThreadId;
                // Non-GUI callers take SyncCallMutexA for the whole call. The GUI thread skips it
                // and uses its own slot and flags.
                if (currentThreadId != GuiThread.ManagedThreadId)
                {
                    Monitor.Enter(SyncCallMutexA, ref bLockedA);
                }

                // The task is not awaited. Only the non-GUI path reports a send failure back,
                // through bSendFailA and a pulse.
                Task.Run(() =>
                {
                    SealLogger.D("TIDLProxy - SendSync Start");

                    // Spins in 2 ms steps until the caller sets the start flag, then resets it for
                    // the next call.
                    if (currentThreadId == GuiThread.ManagedThreadId)
                    {
                        while (true)
                        {
                            Thread.Sleep(2);
                            SealLogger.D("TIDLProxy - bSyncStart = " + bSyncStart.ToString());
                            if (bSyncStart == true)
                            {
                                /* 保证先监听在向SEAL 发送消息 */
                                SealLogger.D("TIDLProxy - start to send message!");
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
                            SealLogger.D("TIDLProxy - bSyncStartA = " + bSyncStartA.ToString());
                            if (bSyncStartA == true)
                            {
                                /* 保证先监听在向SEAL 发送消息 */
                                SealLogger.D("TIDLProxy - start to send message!");
                                bSyncStartA = false;
                                break;
                            }
                        }
                    }

                    // For example, SendMessage {"k":1} on thread 7 with id 0A1B2C3D becomes
                    // {"id":"0A1B2C3DThread:7","k":1}. The insert at index 1 assumes the message
                    // starts with {.
                    string UniqId = GetUniqueId(SendMessage);
                    string FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + UniqId + "Thread:" + currentThreadId + "\",");

                    SealLogger.D("TIDLProxy - SendSync FinalSendMessage = " + FinalSendMessage);

                    //为了从当前的SendMessage区分回调的进程
                    if (currentThreadId == GuiThread.ManagedThreadId)
                    {
                        SealLogger.D("TIDLProxy - it's main thread sync call!");
                        bSyncMode = true;
                        SyncModeID = UniqId + "Thread:" + currentThreadId;
                    }
                    else
                    {
                        /* another thread sync call */
                        SealLogger.D("TIDLProxy - it's another thread sync call!");
                        bSyncModeA = true;
                        SyncModeIDA = UniqId + "Thread:" + currentThreadId;
                    }
                    try
                    {
                        // The expected id and mode flag are set before Send, so even a very fast
                        // reply finds its match.
                        Send(ClassName, FinalSendMessage);
                    }
                    catch (Exception)
                    {
                        // Records the failure and wakes the non-GUI caller under SyncMutexA.
                        // Rethrowing only faults this task, which no one awaits.
                        if (currentThreadId != GuiThread.ManagedThreadId)
                        {
                            lock (SyncMutexA)
                            {
                                bSyncModeA = false;
                                bSendFailA = true;
                                Monitor.Pulse(SyncMutexA);
                            }
                        }
                        throw;
                    }
                });


                SealLogger.D("TIDLProxy - SendSync 111");

                if (currentThreadId == GuiThread.ManagedThreadId)
                {
                    SealLogger.D("TIDLProxy - Main thread SendSync 11111");
                    // Set before taking the lock, so the task can send while this thread sits in
                    // Monitor.Wait.
                    bSyncStart = true;
                    lock (SyncMutex)
                    {
                        SealLogger.D("TIDLProxy -  Main thread SendSync 222");

                        /* if received response before Monitor.wait  */
                        if (JObjectSyncModeRsp.ContainsKey("rsp"))
                        {
                            SealLogger.E("TIDLProxy -  Main thread SendSync already get response,just return!!");
                        }
                        else
                        {
                            // Monitor.Wait releases SyncMutex so OnMessageCallback can store the
                            // reply and pulse. After 8000 ms it returns without a reply, leaving
                            // no "rsp" in the slot.
                            Monitor.Wait(SyncMutex, 8000);            //「Blocking current thread」until the response message is returned
                            SealLogger.D("TIDLProxy -  Main thread SendSync 333");
                        }

                        /* dseal could return number type, so need to check value type !!!  */
                        JsonType rspType = (JObjectSyncModeRsp.GetValue("rsp") != null) ? JObjectSyncModeRsp.GetValue("rsp").GetJsonType() : JsonType.None;
                        SealLogger.D("TIDLProxy -  Main thread SendSync JsonType = " + rspType);
                        // Numbers are formatted with "G" in en-US culture, so a double 2.5 becomes
                        // "2.5" whatever the device culture. A bool becomes "True" or "False", and
                        // other values use their ToString text.
                        if (rspType == JsonType.None)
                        {
                            // No "rsp" key, as after a timeout, gives an empty string.
                            strResult = "";
                        }
                        else if (rspType == JsonType.Int)
                        {
                            int iRsp = (int)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("TIDLProxy -  Main thread SendSync int iRsp = " + iRsp);
                            strResult = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (rspType == JsonType.Double)
                        {
                            double iRsp = (double)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("TIDLProxy -  Main thread SendSync Double iRsp = " + iRsp);
                            strResult = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (rspType == JsonType.Long)
                        {
                            long iRsp = (long)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("TIDLProxy -  Main thread SendSync Long iRsp = " + iRsp);
                            strResult = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (rspType == JsonType.Boolean)
                        {
                            bool bRsp = (bool)JObjectSyncModeRsp.GetValue("rsp");
                            SealLogger.D("TIDLProxy -  Main thread SendSync bool bRsp = " + bRsp.ToString());
                            strResult = bRsp.ToString();

                        }
                        else
                        {
                            strResult = JObjectSyncModeRsp.GetValue("rsp").ToString();
                        }
                        SealLogger.D("TIDLProxy -  Main thread SendSync Ret = " + strResult);

                        /* really clear JsonObject */
                        bSyncMode = false;
                        // Clearing removes "rsp" so the next call's early-return check does not
                        // see this reply. bSyncMode is reset as well, for the case where the wait
                        // timed out.
                        JObjectSyncModeRsp.Clear();
                    }
                }
                else
                {
                    SealLogger.D("TIDLProxy - Other thread SendSync 11111");
                    // Same start handshake as the GUI path, using the A flag and slot.
                    bSyncStartA = true;
                    lock (SyncMutexA)
                    {
                        SealLogger.D("TIDLProxy - Other thread SendSync 222");

                        /* if received response before Monitor.wait  */
                        if (JObjectSyncModeRspA.ContainsKey("rsp"))
                        {
                            SealLogger.E("TIDLProxy -  Other thread SendSync already get response,just return!!");
                        }
                        else if (!bSendFailA)
                        {
                            // Other threads wait with no time limit. OnMessageCallback pulses
                            // SyncMutexA, or the sending task does when the send fails.
                            Monitor.Wait(SyncMutexA);            //「Blocking current thread」until the response message is returned
                            SealLogger.D("TIDLProxy - Other thread SendSync 333");
                        }
                        // A send failure wins over any reply. The flag is reset for the next
                        // caller, and the thrown exception makes SendSync return "error".
                        if (bSendFailA)
                        {
                            bSendFailA = false;
                            throw new Exception("Sealayer send failed, can't call seal api");
                        }

                        /* dseal could return number type, so need to check value type !!!  */
                        JsonType rspType = (JObjectSyncModeRspA.GetValue("rsp") != null) ? JObjectSyncModeRspA.GetValue("rsp").GetJsonType() : JsonType.None;
                        SealLogger.D("TIDLProxy -  Other thread SendSync JsonType = " + rspType);
                        if (rspType == JsonType.None)
                        {
                            strResult = "";
                        }
                        else if (rspType == JsonType.Int)
                        {
                            int iRsp = (int)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("TIDLProxy -  Other thread SendSync int iRsp = " + iRsp);
                            strResult = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (rspType == JsonType.Double)
                        {
                            double iRsp = (double)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("TIDLProxy -  Other thread SendSync int iRsp = " + iRsp);
                            strResult = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (rspType == JsonType.Long)
                        {
                            long iRsp = (long)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("TIDLProxy -  Other thread SendSync int iRsp = " + iRsp);
                            strResult = iRsp.ToString("G", new CultureInfo("en-US"));
                        }
                        else if (rspType == JsonType.Boolean)
                        {
                            bool bRsp = (bool)JObjectSyncModeRspA.GetValue("rsp");
                            SealLogger.D("TIDLProxy -  Other thread SendSync bool bRsp = " + bRsp.ToString());
                            strResult = bRsp.ToString();

                        }
                        else
                        {
                            strResult = JObjectSyncModeRspA.GetValue("rsp").ToString();
                        }
                        SealLogger.D("TIDLProxy -  Other thread SendSync Ret = " + strResult);

                        /* really clear JsonObject */
                        JObjectSyncModeRspA.Clear();
                    }
                }


                SealLogger.D("TIDLProxy - SendSync End \n"); /* end "/r" for debug*/
                return strResult;
            }
            catch (Exception ex)
            {
                // Every failure ends here as "error", including a missing GuiThread and a failed
                // send on a non-GUI thread.
                SealLogger.E("TIDLProxy - SendSync error = " + ex);
                return "error";
            }
            finally
            {
                // Releases SyncCallMutexA only if this call took it.
                if (bLockedA)
                {
                    Monitor.Exit(SyncCallMutexA);
                }
            }
        }

        /**
        Send module with callback function
        */
        public static async void SendAsync(string ClassName, string SendMessage, Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate? CbFunc)
        {
            // Fire-and-forget send with no await inside, so it finishes before returning. The
            // handler is stored under the bare unique id, without the thread suffix SendSync adds,
            // so sendDataToMainThread finds it in AsyncCallback. Send failures, such as before
            // connect, are only logged, and the handler stays registered.
            SealLogger.D("TIDLProxy - SendAsync Start");

            string UniqId = GetUniqueId(SendMessage);

            string FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + UniqId + "\",");

            // With no handler, the reply still reaches sendDataToMainThread, where only a
            // RegistedCallback entry under the same id could take it.
            if (CbFunc != null)
            {
                AsyncCallback[UniqId] = CbFunc;
            }

            try
            {
                Send(ClassName, FinalSendMessage);
            }
            catch (Exception ex)
            {
                SealLogger.E("TIDLProxy - SendAsync error = " + ex);
            }

            SealLogger.D("TIDLProxy - SendAsync End \n"); /* end "/r" for debug*/


        }

        public static void Send(string ClassName, string SendMessage)
        {

            SealLogger.D("TIDLProxy SendMessage==" + SendMessage);

            // Checked before touching _msg. SendSync and SendAsync both catch this exception.
            if (bConnected == false)
            {
                SealLogger.D("Exception : Sealayer initialize didn't complete, can't call seal api \n");
                throw new Exception("Sealayer initialize didn't complete, can't call seal api");
            }

            // The target class and the request text travel under the bundle keys "Class" and
            // "Req".
            Bundle b = new Bundle();
            b.AddItem("Class", ClassName);
            b.AddItem("Req", SendMessage);
            _msg.Send(b);

            SealLogger.D("TIDLProxy - Send End \n"); /* end "/r" for debug*/

        }

        static async Task StartReceive()
        {
            // Keeps a pool task blocked on an auto-reset event that OnMessageCallback signals once
            // per message. The loop checks the token only after each wake, so the task ends only
            // when Destroy sets the event after cancelling.
            SealLogger.D("Start Receive ...");
            waitHandle = new AutoResetEvent(false);

            try
            {
                /* Cancel Task */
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

        /**
        call back
        */
        public static void OnMessageCallback(object obj)
        {
            // Routes one reply. An error reply wakes whichever sync caller is pending. A reply
            // whose id equals a pending sync id goes into that channel's slot and its waiter is
            // pulsed. Anything else goes to sendDataToMainThread.
            String? strResult = obj != null ? obj.ToString() : null;
            SealLogger.D("OnMessageCallback - IN strResult = " + strResult);
            try
            {
                /* resume main loop */
                waitHandle?.Set();

                /* to JsonObject */
                JsonData? jData = JsonHelper.ConvertJsonObject(strResult);
                // Replies that do not convert to JSON are dropped after logging.
                if (jData == null)    {
                    SealLogger.E("ConvertJsonObject return null");
                    return;
                }
                   
                SealLogger.D("OnMessageCallback - IN 111 /" + bSyncMode.ToString() + "/" + bSyncModeA.ToString() + "/res = " + jData.ToString());
                /* dseal return "Not Support Module Name" when call a wrong api,notify js with none */
                if (jData["rsp"] != null && jData["rsp"].ToString().Contains("Not Support Module Name"))
                {
                    // This reply is not matched by id. It goes to the GUI waiter if one is
                    // pending, else to the other-thread waiter, and with neither pending it is
                    // dropped. SendSync then returns the error text as its result.
                    if (bSyncMode)
                    {
                        lock (SyncMutex)
                        {
                            JObjectSyncModeRsp = jData;
                            SealLogger.D("TIDLProxy - main thread Monitor.Pulse");
                            bSyncMode = false;
                            Monitor.Pulse(SyncMutex);
                        }

                    }
                    else if (bSyncModeA)
                    {
                        lock (SyncMutexA)
                        {
                            JObjectSyncModeRspA = jData;
                            SealLogger.D("TIDLProxy - another thread Monitor.Pulse");
                            bSyncModeA = false;
                            Monitor.Pulse(SyncMutexA);
                        }
                         
                    }
                    SealLogger.D("TIDLProxy - call api fail!");

                    return;   
                }

                // The id is compared outside the lock as a quick filter and again inside it, so
                // the stored reply still matches the call pending at that moment.
                if (bSyncMode == true && jData["id"] != null && jData["id"].ToString() == SyncModeID)
                {
                    SealLogger.D("TIDLProxy - Receive main thread SyncMode");

                    lock (SyncMutex)
                    {
                        if (bSyncMode == true && jData["id"].ToString() == SyncModeID)
                        {
                            JObjectSyncModeRsp = jData;
                            SealLogger.D("TIDLProxy - main thread Monitor.Pulse");
                            bSyncMode= false;
                            Monitor.Pulse(SyncMutex);
                        }
                    }
                    SealLogger.D("TIDLProxy - Receive SyncMode end");
                }
                else if (bSyncModeA == true && jData["id"] != null && jData["id"].ToString() == SyncModeIDA)
                {
                    // SyncCallMutexA allows only one pending other-thread call, so at most one
                    // waiter can be pulsed here.
                    SealLogger.D("TIDLProxy - Receive another thread SyncMode");

                    lock (SyncMutexA)
                    {
                        JObjectSyncModeRspA = jData;
                        SealLogger.D("TIDLProxy - another thread Monitor.Pulse");
                        bSyncModeA = false;
                        Monitor.Pulse(SyncMutexA);
                    }
                    SealLogger.D("TIDLProxy - Receive SyncMode end");
                }
                else
                {
                    SealLogger.D("OnMessageCallback - IN 222");
                    // Replies not claimed by a sync caller go to callbacks by id, including late
                    // replies to a GUI call that timed out.
                    sendDataToMainThread(jData);
                }
                
            }
            catch (Exception ex)
            {
                SealLogger.E("OnMessageCallback - error = " + ex);
            }
        }

        private static void sendDataToMainThread(JsonData response)
        {
            // Three kinds of reply go straight to RegistedCallback on a task that does not use the
            // scheduler from SetScheduler, and they never reach AsyncCallback. All other replies
            // continue on that scheduler, trying RegistedCallback first and then the one-shot
            // AsyncCallback.
            try
            {
                SealLogger.D("sendDataToMainThread 000");

                // && binds tighter than ||, so each pair forms one alternative. The handler lookup
                // below always uses "id", even when the reply matched on "req".
                if (response.ContainsKey("req") && response["req"].ToString() == "csfRequestList"
                    || response.ContainsKey("id") && response["id"].ToString() == "RestResponse"
                    || response.ContainsKey("id") && response["id"].ToString() == "SearchHelperResponse")
                {
                    Task.Factory.StartNew(() =>
                    {
                        SealLogger.D("TIDLProxy - StartReceive received id = " + response.GetValue("id").ToString());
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
                    // The first task only passes the response through; the continuation on
                    // scheduler does the dispatch on that scheduler's thread.
                    Task.Factory.StartNew(() =>
                    {
                        SealLogger.D("Start while unused task");
                        JsonData res = response;
                        return res;
                    }).ContinueWith((task) =>
                    {
                        /* task 返回值 */
                        JsonData res2 = task.Result;
                        SealLogger.D("sendDataToMainThread res2 = " + res2.ToString());
                        SealLogger.D("TIDLProxy - StartReceive received id = " + res2.GetValue("id").ToString());
                        if (RegistedCallback.ContainsKey(res2.GetValue("id").ToString()))
                        {
                            SealLogger.D("StartReceive - RegistedCallback!");
                            RegistedCallback[res2.GetValue("id").ToString()](res2);
                        }
                        else if (AsyncCallback.ContainsKey(res2.GetValue("id").ToString()))
                        {
                            // The one-shot handler is called and then removed, so a second reply
                            // with the same id finds no handler.
                            SealLogger.D("StartReceive - AsyncCallback!");
                            AsyncCallback[res2.GetValue("id").ToString()](res2);
                            SealLogger.D("StartReceive - AsyncCallback 00");
                            Tizen.TV.Service.Seal.WebsocketConnection.ReceiveDelegate func;
                            AsyncCallback.TryRemove(res2.GetValue("id").ToString(), out func);

                            SealLogger.D("StartReceive - AsyncCallback end");
                        }
                        else
                        {
                            // Unmatched replies are only logged.
                            SealLogger.E("Receive - didn't find receive function \n");
                        }


                    }, scheduler); // current Thread
                }
            }
            catch (Exception ex)
            {
                SealLogger.E("StartReceive error = " + ex);
            }
        }
    }

}
