/*
 * Keeps one shared IPC link to a stub application through a custom-IPC Proxy and forwards DB
 * change notices, page-load requests, generic commands and an update-all request over it. Every
 * public sender first calls CheckAndTryConnect, which reports whether the link is already up and,
 * if it is down and two vconf keys are non-zero, starts a background connect. While the link is
 * not up, some messages are held back: queued bundles in storedSendInfos, the latest
 * ShowMessageBox bundle, and a pending UpdateAll flag. OnConnected replays them through
 * SendStoredData. stateLock guards the connection state and the queue, and disconnect, reject and
 * vconf callbacks drive reconnection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;
using Tizen.TV.System;


namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Inherits a single shared instance from Singleton, so the queue, state and proxy are common
    /// to all callers.
    /// </summary>
    public class IPCProxy : Singleton<IPCProxy>
    {
        /// <summary>
        /// Connecting keeps a second background attempt from starting while one is pending, and it
        /// makes senders queue instead of sending.
        /// </summary>
        enum State
        {
            Disconnected,
            Connected,
            Connecting
        }
        /// <summary>
        /// Both keys are read as integers, and a value of 0 in either one blocks a connect attempt.
        /// </summary>
        private static string VCONF_FS_DONE = "memory/eden/share_firstscreen_done";
        private static string VCONF_SMARTHUB_RESET = "memory/volt/smarthub_reset_state";

        /// <summary>
        /// Replaced on each connect attempt after the previous proxy is detached and disposed by
        /// Dispose.
        /// </summary>
        private Proxy proxy = null;
        private string port = "DGP_STUB";

        private string stubAppID = "com.quavilor.tv.csfs";
        private readonly double interval = 15000.0;

        private object stateLock = new object();
        private State state = State.Disconnected;
        /// <summary>
        /// Filled while the link is not up and replayed in insertion order by SendStoredData, then
        /// cleared, all under stateLock.
        /// </summary>
        private List<StoredSendInfo> storedSendInfos = new List<StoredSendInfo>();
        /// <summary>
        /// Holds only the most recent ShowMessageBox bundle requested while the link was down, and
        /// it is sent after the queued items on connect.
        /// </summary>
        private Bundle msgBoxBundle = null;

        /// <summary>
        /// Set by UpdateAll when the link is down, then consumed and reset by SendStoredData.
        /// </summary>
        private bool isUdpateAllStored = false;

        /// <summary>
        /// Decremented on each exception during a connect attempt and not restored in this code.
        /// Starting from 3, the first and second failures retry (2, 1), and the third failure (0)
        /// stops retrying.
        /// </summary>
        private int connectRetry = 3;

        /// <summary>
        /// One deferred message: the command name, plus a Bundle built on the caller's bundle
        /// handle, or null when no bundle was given.
        /// </summary>
        private class StoredSendInfo
        {
            public StoredSendInfo(string type, Bundle bundle)
            {
                this.type = type;

                if (bundle != null)
                {
                    this.bundle = new Bundle(bundle.SafeBundleHandle);            // 개별 Bundle 저장
                }
            }

            public string type = "";
            public Bundle bundle = null;
        }

        /// <summary>
        /// Registers OnVconfCallBack so a change of the first-screen-done key can start a connect
        /// attempt later.
        /// </summary>
        public IPCProxy()
        {
            Vconf.NotifyKeyChanged(VCONF_FS_DONE, OnVconfCallBack, IntPtr.Zero);
        }

        /// <summary>
        /// DGPStub과 프로세스 개념의 연결 작업.
        /// </summary>
        public void Initialize()
        {
            FSLogger.DebugC("%s1", s1: "DGB IPCProxy Initialize");
            // The return value is ignored, so this only starts a connect attempt when the link is
            // not already up.
            CheckAndTryConnect();
        }

        /// <summary>
        /// IPC 연결 상태를 확인 하는 함수.
        /// </summary>
        /// <returns>이미 연결된 경우 True, 그렇지 않은 경우 False 반환.</returns>
        private bool CheckAndTryConnect()
        {
            // Returns true only when Connected. Connecting returns false so callers defer their
            // data until OnConnected.
            lock (stateLock)
            {
                FSLogger.DebugC("connect state: %s1, %s2", s1: stubAppID, s2: FSLogger.GetEnumName(state));

                switch (state)
                {
                    case State.Connecting:
                        return false;
                    case State.Connected:
                        return true;
                }
            }


            int firstScreenDone = 1;
            int smarthubReset = 1;

            Vconf.GetInt(VCONF_FS_DONE, out firstScreenDone);
            Vconf.GetInt(VCONF_SMARTHUB_RESET, out smarthubReset);

            FSLogger.Debug( string.Format("{0}, {1}", firstScreenDone, smarthubReset) );
            // Either key at 0 means the system is not ready, so no attempt starts. OnVconfCallBack
            // retries once the first-screen key turns 1.
            if (firstScreenDone == 0 || smarthubReset == 0)
            {
                return false;
            }

            /* Init SECOND 이후, FS_DONE 이후에 FS_LIB는 DGPSTUB과 연결을 시도한다.
             * 하지만 연결 요청 중에 FS_LIB를 무효화 시키는 상황이 발생할 수 있다.
             * 무효화 동작과 연결 시등작을 동기화 할 수 없도록 Task로 분리한다.
             */
            FSParallelThread.Task((o) =>
            {     // Thread Start

                try
                {
                    // The state is checked again under the lock because another thread may have
                    // started or finished a connect since the first check.
                    lock (stateLock)
                    {
                        if (state != State.Disconnected)
                        {
                            return null;
                        }

                        state = State.Connecting;
                    }

                    // Detaches the handlers of any old proxy before replacing it, so its late
                    // events cannot change the state.
                    this.Dispose();

                    proxy = new Proxy(stubAppID, port);
                    proxy.Connected += OnConnected;
                    proxy.Disconnected += OnDisconnected;
                    proxy.Rejected += OnRejected;
                    // The outcome arrives asynchronously through OnConnected, OnDisconnected or
                    // OnRejected, not through this call.
                    proxy.Connect();

                }
                catch (Exception)
                {
                    lock (stateLock)
                    {
                        // Resetting to Disconnected lets the recursive retry pass the state check
                        // above.
                        state = State.Disconnected;
                    }

                    connectRetry--;

                    if (connectRetry > 0)
                    {
                        CheckAndTryConnect();       // Retry Connect                
                    }
                }

                return null;

            }, null, false, 5000);
            // Thread End
            return false;
        }

        /// <summary>
        /// Returns the BinaryFormatter bytes of the whole list, or null for a null or empty list or
        /// on any exception, so callers must handle null.
        /// </summary>
        public byte[] SerializeEntityList(List<EntityData> entityDataList)
        {
            try
            {
                using (CheckTime checkTime = new CheckTime("Serialize Notify Data List: Data Count(" + entityDataList?.Count + ")"))
                {
                    if (entityDataList == null || entityDataList.Count == 0)
                    {
                        FSLogger.ErrorC("Entity Data List is empty");
                        return null;
                    }

                    // ================= FSLogging ==================
                    foreach (var entity in entityDataList)
                    {
                        FSLogger.DebugC("[ParentUID(%d1) / Entity Count(%d2)] EntityUID(%d3), ElementCount(%d4), Visible(%s1)",
                                        entity.entityData.parentUID, entityDataList.Count, entity.entityData.UID,
                                        entity.elementDataList?.Count ?? -1,
                                        s1: entity.entityData.visible ? "TRUE" : "FALSE");
                    }
                    // ================ End of FSLogging =============

                    MemoryStream stream = new MemoryStream();

                    IFormatter binFormatter = new BinaryFormatter();
                    binFormatter.Serialize(stream, entityDataList);

                    byte[] result = stream.ToArray();

                    if (result == null)
                    {
                        throw new Exception("Failed to get serialized data");
                    }

                    // Logs only the first element's parent UID, which assumes the list describes
                    // children of one parent.
                    FSLogger.DebugC("All Entity Datas are serialized: ParentUID(%d1), Entity Count(%d2)",
                    entityDataList[0].entityData.parentUID, entityDataList.Count);

                    return result;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[SerializeEntityList Exception] Entity Data List Count(%d1)", entityDataList?.Count ?? -1);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// DB Data Object가 포함된 DB 변경 통지 Event.
        /// </summary>
        public void NotifyDBChanged(DBBPIType currentBPIType, int parentUID, string updateEntityList, List<EntityData> entityDataList)
        {
            var retLog = "[NotifyDBChanged] EventType(%s1), ParentUID(%d1), EntityDataCount(%d2), UpdateList(%s2)";
            string strType = FSLogger.GetEnumName(currentBPIType);

            FSLogger.InfoC(retLog, parentUID, entityDataList?.Count ?? -1, s1: strType, s2: updateEntityList);

            byte[] retVal = null;

            // Serializes only when the list is non-empty. If serialization fails, the notice is
            // dropped and nothing is queued or sent.
            if (entityDataList?.Count > 0)
            {
                retVal = SerializeEntityList(entityDataList);

                if (retVal == null)
                {
                    return;
                }
            }

            // Keys: UID and DBBPITYPE as strings, plus optional CHILDLIST bytes. For parentUID 5
            // and an enum value of 2, the bundle holds "5" and "2".
            Bundle bundle = new Bundle();

            bundle.AddItem("UID", parentUID.ToString());
            bundle.AddItem("DBBPITYPE", ((int)currentBPIType).ToString());

            if (retVal != null)
            {
                bundle.AddItem("CHILDLIST", retVal);
            }

            // When the link is not up, the bundle goes into the queue and is not disposed here,
            // because SendStoredData sends it later.
            if (CheckAndTryConnect() == false)
            {
                lock (stateLock)
                {
                    FSLogger.DebugC("Store : %d1", parentUID);
                    StoredSendInfo info = new StoredSendInfo("DBChanged", bundle);
                    storedSendInfos.Add(info);
                }
            }
            else
            {
                SendData("DBChanged", bundle);
                bundle.Dispose();
            }
        }

        public void RequestLoadPage(int UID)
        {
            // A single UID item is sent under "RequestLoadPage", or queued under that name when
            // the link is not up.
            FSLogger.DebugC("RequestLoadPage : %d1", UID);

            using (Bundle bundle = new Bundle())
            {
                try
                {
                    bundle.AddItem("UID", UID.ToString());

                    if (CheckAndTryConnect() == false)
                    {
                        lock (stateLock)
                        {
                            FSLogger.DebugC("Store : %d1", UID);
                            StoredSendInfo info = new StoredSendInfo("RequestLoadPage", bundle);
                            storedSendInfos.Add(info);
                        }

                        return;
                    }

                    SendData("RequestLoadPage", bundle);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// A synchronous query whose answer is not queued. It returns false when the link is down,
        /// when the reply is missing or unparsable (the exception is caught), or when the value is
        /// anything but 1.
        /// </summary>
        public bool IsServiceReady(string command)
        {
            FSLogger.DebugC("IsServiceReady : %s1", s1: command);

            using (Bundle req = new Bundle())
            {

                try
                {
                    req.AddItem("SERVICE_COMMAND", command);

                    if (CheckAndTryConnect() == false)
                    {
                        return false;
                    }

                    Bundle resp = proxy.SendSync("IsServiceReady", req);
                    resp.TryGetItem(CommonKey.KEY_RETURN_VALUE, out string outValue);
                    // Parsed with the invariant culture and NumberStyles.Any, so "1" yields true
                    // and "0" or "2" yields false.
                    int retVal = int.Parse(outValue, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                    resp.Dispose();

                    return retVal == 1 ? true : false;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(e.Message);
                }

                return false;
            }
        }

        public void Send(string command, Bundle bundle = null)
        {
            FSLogger.DebugC("command: %s1", s1: command);

            try
            {
                /* 전송 중에 연결이 끊겨도 전송한 횟수에 따라 FS_DONE, FS_LIB 에서 재전송 하므로 차일 잡지는 않음*/
                if (CheckAndTryConnect() == false)
                {
                    // While the link is not up, only RequestMove is queued. ShowMessageBox
                    // replaces the single saved popup, and any other command is dropped.
                    if (command.Equals("RequestMove"))
                    {
                        lock (stateLock)
                        {
                            StoredSendInfo info = new StoredSendInfo("RequestMove", bundle);
                            storedSendInfos.Add(info);
                        }
                    }

                    if (command.Equals("ShowMessageBox"))
                    {
                        msgBoxBundle?.Dispose();
                        msgBoxBundle = null;

                        msgBoxBundle = new Bundle(bundle.SafeBundleHandle);                       // 마지막으로 세팅한 팝업을 유지한다.
                    }

                    return;
                }

                SendData(command, bundle);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Sends UID "1" directly with SendAsync, bypassing SendData's retry, and only marks the
        /// request pending when the link is not up.
        /// </summary>
        public void UpdateAll()
        {
            // Logs an empty string at error level, which only marks entry into this method.
            FSLogger.ErrorC("");

            using (Bundle bundle = new Bundle())
            {
                try
                {
                    if (CheckAndTryConnect() == false)
                    {
                        isUdpateAllStored = true;
                        return;
                    }

                    bundle.AddItem("UID", "1");
                    proxy.SendAsync("UpdateAll", bundle);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// At most two attempts. An attempt that throws after the elapsed FSLogger.CurrentTime
        /// difference reaches 10000000L uses up one retry. A quicker exception ends the loop, so
        /// the message is not resent.
        /// </summary>
        private void SendData(string function, Bundle bundle)
        {
            int retry = 2;
            while (retry > 0)
            {
                long startTime = FSLogger.CurrentTime();

                try
                {
                    proxy.SendAsync(function, bundle);
                    break;
                }
                catch (Exception)
                {
                    if (FSLogger.CurrentTime() - startTime >= 10000000L)
                    {
                        FSLogger.ErrorC("Timeout : %d1", retry);
                        retry--;
                    }
                    else
                    {
                        FSLogger.ErrorC("%s1", s1: "Send Error");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// "SendData()"과 달리, 수동으로 Bundle을 관리하기 때문에 Exception 처리를하지않는다.
        /// </summary>
        private void SendStoredData()
        {
            // UpdateAll goes first, then the queued items in order, then the saved popup, so the
            // popup is sent after the data that was deferred before it.
            if (isUdpateAllStored == true)
            {
                FSLogger.ErrorC("Send UpateAll");
                Bundle bundle1 = new Bundle();
                bundle1.AddItem("UID", "1");
                SendData("UpdateAll", bundle1);
                isUdpateAllStored = false;
            }

            lock (stateLock)
            {
                // SendData runs while stateLock is held, so senders that reach the queue wait
                // until the replay finishes.
                foreach (var info in storedSendInfos)
                {
                    FSLogger.DebugC("%s1", s1: info.type);
                    SendData(info.type, info.bundle);
                }

                storedSendInfos.Clear();
            }

            if (msgBoxBundle != null)
            {
                FSLogger.ErrorC("Send Store ShowMessageBox");
                SendData("ShowMessageBox", msgBoxBundle);
                msgBoxBundle.Dispose();
                msgBoxBundle = null;
            }
        }

        /// <summary>
        /// Set to Connected before the replay, so new calls during the replay send directly instead
        /// of queuing behind it.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            FSLogger.ErrorC("%s1", s1: "DGB IPCProxy OnConnected");

            lock (stateLock)
            {
                state = State.Connected;
            }

            SendStoredData();                                           // 저장 되어 있는 Bundle 전송 한다.
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            FSLogger.ErrorC("%s1", s1: "DGB IPCProxy OnDisconnected");

            lock (stateLock)
            {
                // Deferred data stays queued, and the next CheckAndTryConnect call from a sender
                // or the vconf callback starts a new attempt.
                state = State.Disconnected;
            }
        }

        private void OnRejected(object sender, EventArgs e)
        {
            FSLogger.ErrorC("%s1", s1: "DGB IPCProxy OnRejected");

            bool isTryConnect = false;

            lock (stateLock)
            {
                // Reconnects only when the rejection came before a connection was established.
                isTryConnect = state != State.Connected;
                state = State.Disconnected;
            }

            if (isTryConnect)
            {
                CheckAndTryConnect();
            }
        }

        /// <summary>
        /// Private cleanup of the current proxy, called before each new connect attempt, not a
        /// disposal of this singleton.
        /// </summary>
        private void Dispose()
        {
            if (proxy != null)
            {
                proxy.Connected -= OnConnected;
                proxy.Disconnected -= OnDisconnected;
                proxy.Rejected -= OnRejected;

                proxy.Dispose();
            }

            proxy = null;
        }

        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            lock (stateLock)
            {
                // Key changes are ignored once connected, so later writes do not restart the link.
                if (state == State.Connected)
                {
                    return;
                }
            }

            // VconfKeyNode: 콜백된 Vconf에 대한 정보를 갖는 Node
            VconfKeyNode keyNode = global::System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);

            // The key name and integer value are read from the native node, which the platform
            // passes to the callback.
            string keyValue = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(keyNode.keyname);
            int intValue = keyNode.intValue;

            FSLogger.ErrorC("keyNode name: %s1, value: %d1", intValue, s1: keyValue);

            // Only the first-screen-done key turning 1 starts a connect attempt, and
            // CheckAndTryConnect still requires the smarthub key to be non-zero.
            if (keyValue == VCONF_FS_DONE && intValue == 1)         /* Second Screen 완료 상태 */
            {
                CheckAndTryConnect();
            }
        }
    }
}
