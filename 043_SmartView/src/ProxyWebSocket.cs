/*
 * Keeps one ClientWebSocket connection to a Channel: connects with retries, runs a background
 * receive loop that rebuilds UTF-8 messages and forwards them to the Channel, and sends request
 * strings. One semaphore lets only one connect or disconnect run at a time. SetConnectAsync frees
 * it before launching the listen loop, which runs until a close frame or an error and then calls
 * SetDisconnect. Two separate locks guard the connected and listening flags, which IsConnected and
 * IsStartListening read. SendMessage blocks for up to 5000 ms per send, and SendMessageAsync runs
 * it on the thread pool before calling the request's callback.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Tizen;

namespace SmartView
{
    public class ProxyWebSocket
    {
        private const string LogTag = "smartviewsdk-api";
        /// <summary>
        /// Guards Connected, which is written through SetIsConnected and read by IsConnected.
        /// </summary>
        private readonly object ThisLock;
        /// <summary>
        /// Guards StartListening, which is written by the listen loop and read by SetConnectAsync
        /// to tell a live connection from one that is open but not yet receiving.
        /// </summary>
        private readonly object ThisLockForStartListen;
        private bool Connected;
        private bool StartListening;
        /// <summary>
        /// Size of each ReceiveAsync read; longer messages are put together from several reads.
        /// </summary>
        private const int ReceiveChunkSize = 1024;
        private string ClientAppId;
        private Channel Proxy;
        /// <summary>
        /// Holds per-request wait entries keyed by int; SetDisconnect empties it.
        /// </summary>
        private Dictionary<int, WaitItem> WaitItems;
        /// <summary>
        /// Static, so every instance shares one checker; the constructor runs its check before
        /// building any state.
        /// </summary>
        private static PrivilegeUtil privTest = new PrivilegeUtil();
        /// <summary>
        /// Capacity 1, so connect and disconnect never overlap.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim readLock = new System.Threading.SemaphoreSlim(1, 1);
        /// <summary>
        /// Public and replaced on every reconnect, so a reference held elsewhere can point to an
        /// aborted, older instance.
        /// </summary>
        public ClientWebSocket WebSocket = null;

        private class WaitItem
        {
            public AutoResetEvent AutoEvent = new AutoResetEvent(false);
            public string Ret;
            public int StartTick;
        }

        /// <summary>
        /// Re-entry guard for SetDisconnect, set only while that call holds the semaphore.
        /// </summary>
        private bool IsDisconnecting = false;

        public ProxyWebSocket(Channel proxy)
        {
            try
            {
                Log.Info(LogTag, "WebSocket create");
                privTest.PrivilegeChecker();
                WebSocket = new ClientWebSocket();
                WaitItems = new Dictionary<int, WaitItem>();
                ThisLock = new object();
                ThisLockForStartListen = new object();
                Proxy = proxy;
                IsDisconnecting = false;
            }
            catch (MethodAccessException e)
            {
                Log.Fatal(LogTag, "MethodAccessException , Access Denied for Method");
                // Rethrown after logging, so construction fails and the caller sees the access
                // error.
                throw e;
            }
        }

        internal async Task<bool> SetConnectAsync(int port, string appId)
        {
            bool Ret = false;
            bool LockReleased = false;
            await readLock.WaitAsync();
            Log.Info(LogTag, string.Format(" {0} tasks can enter the semaphore.", readLock.CurrentCount));
            try
            {
                Log.Info(LogTag, string.Format(" SetConnectAsync  : {0}", WebSocket.State));

                // An open socket with a running listener counts as connected, so this returns
                // without changing ClientAppId. The port value is only ever logged.
                if (WebSocket.State == WebSocketState.Open && IsStartListening())
                {
                    Log.Info(LogTag, string.Format(" Already connected {0} to {1}", ClientAppId, port));
                    return true;
                }

                Log.Info(LogTag, string.Format("start  ConnectAsync port({0}) appId({1})", port, appId));
                ClientAppId = appId;

                Log.Info(LogTag, "Check WebSocket State and Retry Connect Async");
                Ret = await Retry(async () =>
                {
                    Log.Info(LogTag, "await retry socket state: " + WebSocket.State);
                    // Every branch except Open ends at the throw below, which makes Retry call
                    // this lambda again.
                    switch (WebSocket.State)
                    {
                        case WebSocketState.Open:
                            Log.Info(LogTag, "WebSocket is Opened!");
                            return true;
                        case WebSocketState.None:
                        case WebSocketState.CloseSent:
                        case WebSocketState.CloseReceived:
                        case WebSocketState.Closed:
                        case WebSocketState.Aborted:
                            Log.Info(LogTag, "WebSocket (Re)try connect!");
                            // ClientWebSocket allows ConnectAsync only once per instance, so each
                            // attempt aborts the old one and starts from a new instance.
                            WebSocket.Abort();
                            WebSocket = new ClientWebSocket();
                            Log.Info(LogTag, "BEFORE CONNECT ASYNC , Websocket state: " + WebSocket.State);
                            // The appId string is parsed as the server URI. ConnectAsync swallows
                            // its own errors, so a failed connect only shows up as a non-Open
                            // state on the next attempt.
                            await ConnectAsync(appId);
                            Log.Info(LogTag, "AFTER CONNECT ASYNC , Websocket state: " + WebSocket.State);
                            break;
                        case WebSocketState.Connecting:
                            Log.Info(LogTag, "WebSocket is connecting");
                            await Task.Delay(500);
                            break;
                        default:
                            Log.Info(LogTag, "WebSocket state is wrong");
                            break;
                    }
                    // This throw is also reached after a successful connect. Example: attempt 0
                    // connects and throws here, and attempt 1 sees Open and returns true.
                    throw new WebSocketException(String.Format("Retry Connect : State({0})", WebSocket.State));
                });

                if (Ret)
                {
                    Log.Info(LogTag, "before await Task.Run(() => StartListen()), Websocket State: " +
                                     WebSocket.State);
                    // The semaphore is released before listening starts because StartListen keeps
                    // running until the socket closes. Holding the lock that long would block
                    // SetDisconnect and later connect calls. The LockReleased flag keeps the
                    // finally block from releasing a second time.
                    readLock.Release();
                    LockReleased = true;
                    _ = Task.Run(() => StartListen());
                    Log.Info(LogTag, "end  ConnectAsync");
                }
                else
                {
                    Log.Info(LogTag, "ConnectAsync fail, Websocket handle clear");
                    // A failed connect leaves a fresh socket in state None, so the next
                    // SetConnectAsync starts clean.
                    WebSocket.Abort();
                    WebSocket = new ClientWebSocket();
                }
            }
            catch (Exception ex)
            {
                var err = ex;
                Log.Info(LogTag, string.Format("Connected exception : {0}, {1}", err.GetType(), err.Message));
                // The finally block still runs after this return and releases the semaphore unless
                // it was already released.
                return false;
            }
            finally
            {
                try
                {
                    // Releasing a second time would push the count above its maximum of 1 and
                    // throw SemaphoreFullException.
                    if (!LockReleased) { readLock.Release(); }
                    Log.Info(LogTag, " Release semaphore");
                }
                catch (Exception e)
                {
                    var Ex = e;
                    Log.Info(LogTag, string.Format(" Exception : {0}", Ex));
                }
            }
            Log.Info(LogTag, string.Format(" Retuning here {0}", Ret));
            return Ret;
        }

        internal bool IsStartListening()
        {
            bool ret = false;
            lock (ThisLockForStartListen)
            {
                ret = StartListening;
            }

            return ret;
        }

        public bool IsConnected()
        {
            bool ret = false;
            try
            {
                Log.Info(LogTag, "Before  ThisLock, WebSocket.State: " + WebSocket?.State);
                lock (ThisLock)
                {
                    Log.Info(LogTag, "Inside This Lock");
                    ret = Connected;
                }
                Log.Info(LogTag, "After  ThisLock, WebSocket.State: " + WebSocket?.State);
            }
            catch (MethodAccessException e)
            {
                Log.Fatal(LogTag, "MethodAccessException , Access Denied for Method");
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Declared async void, so callers such as StartListen carry on without waiting for the
        /// close to finish.
        /// </summary>
        internal async void SetDisconnect()
        {
            // Returns at once if another call holds the semaphore and has not finished.
            if (IsDisconnecting)
            {
                Log.Info(LogTag, "SetDisconnect() is already called and not finished yet.");
                return;
            }
            await readLock.WaitAsync();
            IsDisconnecting = true;
            Log.Info(LogTag, string.Format(" {0} tasks can enter the semaphore.", readLock.CurrentCount));
            try
            {
                // Pending wait entries are dropped whether or not a connection exists.
                WaitItems.Clear();
                // Only a socket marked connected by OnConnect is closed. Otherwise nothing is sent
                // or disposed.
                if (IsConnected())
                {
                    Log.Info(LogTag, "Disconnect Websocket instance");
                    // The flag is cleared before CloseAsync, so IsConnected already reports false
                    // while the close handshake runs.
                    OnDisconnect();
                    await WebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    WebSocket.Dispose();
                }
            }
            catch (MethodAccessException e)
            {
                Log.Fatal(LogTag, "MethodAccessException , Access Denied for Method");
                // Even on error, a connected socket is marked disconnected and disposed so the
                // flag matches the socket.
                if (IsConnected())
                {
                    OnDisconnect();
                    WebSocket.Dispose();
                }
                throw e;
            }
            catch (Exception ex)
            {
                var err = ex;
                Log.Info(LogTag, string.Format("SetDisconnect exception : {0}, {1}", err.GetType(), err.Message));
                if (IsConnected())
                {
                    OnDisconnect();
                    WebSocket.Dispose();
                }
            }
            finally
            {
                try
                {
                    IsDisconnecting = false;
                    // Releases only when the count is 0. This keeps it from going above capacity 1
                    // if the semaphore was never taken.
                    if (readLock.CurrentCount == 0) { readLock.Release(); }
                    Log.Info(LogTag, " Release semaphore");
                }
                catch (Exception e)
                {
                    var Ex = e;
                    Log.Info(LogTag, string.Format(" Exception : {0}", Ex));
                }
            }
        }

        private void SetIsConnected(bool connected)
        {
            Log.Info(LogTag, "Before SetIsConnected.ThisLock, WebSocket.State: " + WebSocket?.State);
            lock (ThisLock)
            {
                Log.Info(LogTag, "Inside This Lock");
                Connected = connected;
            }
            Log.Info(LogTag, "After SetIsConnected.ThisLock, WebSocket.State: " + WebSocket?.State);
        }
        private void OnDisconnect()
        {
            Log.Info(LogTag, "OnDisConnect");
            SetIsConnected(false);
        }
        private void OnConnect()
        {
            Log.Info(LogTag, "OnConnect");
            SetIsConnected(true);
        }

        private async Task ConnectAsync(string UriStr)
        {
            try
            {
                Log.Info(LogTag, "serverUri is " + UriStr);
                Uri ServerUri = new Uri(UriStr);

                Log.Info(LogTag, "ConnectAsync with 5 secs timeout");
                var source = new CancellationTokenSource();
                // The connect attempt is cancelled after 8000 ms, and the cancellation is then
                // caught below like any other failure.
                source.CancelAfter(8000); // Set timeout timer
                await WebSocket.ConnectAsync(ServerUri, source.Token);
                source.Dispose();

                Log.Info(LogTag, "ConnectAsync done. Call OnConnect()");
                // Connected becomes true only after ConnectAsync completes without an exception.
                OnConnect();
            }
            catch (Exception err)
            {
                Log.Info(LogTag, string.Format("Websocket ConnectAsync Exception {0} = {1}", err.HResult, err.Message));
            }
        }

        /// <summary>
        /// Calls func until it returns. Only WebSocketException triggers another try, and any other
        /// exception reaches the caller.
        /// </summary>
        internal async Task<bool> Retry(Func<Task<bool>> func)
        {
            int maxRetryCount = 10;

            for (int i = 0; ; i++)
            {
                try
                {
                    Log.Info(LogTag, "before return await func() ");
                    return (await func());
                }
                catch (WebSocketException exc)
                {
                    Log.Info(LogTag, String.Format("Retry after attempt #{0} failed with {1}, value i", i, exc.Message) + i);

                    // i runs from 0 to 10, so func runs at most 11 times before false is returned.
                    if (i >= maxRetryCount)
                        return false;
                }
            }
        }

        private void SetIsStartListening(bool startListening)
        {
            lock (ThisLockForStartListen)
            {
                Log.Info(LogTag, "startlistening: " + startListening);
                StartListening = startListening;
                Log.Info(LogTag, "WebSocket.State: " + WebSocket?.State);
            }
        }

        /// <summary>
        /// Each outer pass receives one whole message. The loop ends on a close frame, on an
        /// exception, or when the state leaves Open.
        /// </summary>
        private async Task StartListen()
        {
            Log.Info(LogTag, "StartListen");
            var Buffer = new byte[ReceiveChunkSize];
            try
            {
                while (WebSocket.State == WebSocketState.Open)
                {
                    StringBuilder StringResult = new StringBuilder();
                    // A new decoder is made for each message, and it keeps partial bytes between
                    // reads. Example: if a 3-byte character has 2 bytes at the end of one
                    // 1024-byte read and 1 at the start of the next, it comes out as one char
                    // after the second read.
                    Decoder Utf8Decoder = Encoding.UTF8.GetDecoder();
                    // Set at the start of every message, so IsStartListening turns true once the
                    // first receive loop starts.
                    SetIsStartListening(true);
                    WebSocketReceiveResult Result;
                    do
                    {
                        Result = await WebSocket.ReceiveAsync(new ArraySegment<byte>(Buffer), CancellationToken.None);
                        if (Result.MessageType == WebSocketMessageType.Close)
                        {
                            Log.Info(LogTag, "StartListen closed");
                            SetIsStartListening(false);
                            // Not awaited, so the loop returns at once while the close goes on in
                            // SetDisconnect.
                            SetDisconnect();
                            return;
                        }
                        else
                        {
                            Log.Info(LogTag, "WebSocket.State: " + WebSocket.State);
                            // Only the first Result.Count bytes of Buffer are filled by this read.
                            // Text and binary frames are both decoded as UTF-8.
                            char[] Chars = new char[Utf8Decoder.GetCharCount(Buffer, 0, Result.Count)];
                            Utf8Decoder.GetChars(Buffer, 0, Result.Count, Chars, 0);
                            StringResult.Append(Chars);
                        }
                    } while (!Result.EndOfMessage);
                    Log.Info(LogTag, "OnMessage on Startlisten");
                    OnMessage(StringResult.ToString());
                }
                // Reached when the state leaves Open without a close frame. In that case only the
                // listening flag is cleared.
                SetIsStartListening(false);
            }
            catch (Exception err)
            {
                Log.Info(LogTag, string.Format("exception : {0}, {1}", err.GetType(), err.Message));
                SetIsStartListening(false);
                SetDisconnect();
            }
        }

        private async Task SendMessageAsyncInternal(string message)
        {
            Log.Info(LogTag, "sending message " + message);
            if (WebSocket?.State != WebSocketState.Open)
            {
                throw new WebSocketException("Connection is not open.");
            }

            // The whole string goes out as a single UTF-8 text frame with endOfMessage set.
            await WebSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None);
            Log.Info(LogTag, "End function " + message);
        }

        internal async Task SendMessageAsync(object data)
        {
            try
            {
                Log.Info(LogTag, "SendMessageAsync start");
                RequestAsyncData AsyncData = (RequestAsyncData)data;

                string Output = "";
                // Output is captured by the lambda, so SendMessage's out parameter writes into it
                // before the await finishes.
                Task<bool> WaitAsyncTask = Task.Run(() => SendMessage(AsyncData.RequestType, AsyncData.Request, out Output));
                await WaitAsyncTask;

                ProxyCallback callback = AsyncData.Callback;

                if (callback != null)
                {
                    Log.Info(LogTag, "call callback");
                    // The callback runs after the send finishes or times out. It gets Output,
                    // which SendMessage sets to empty, together with the caller's UserData.
                    callback(Output, AsyncData.UserData);
                }
                Log.Info(LogTag, "SendMessageAsync end ");
            }
            catch (Exception err)
            {
                Log.Info(LogTag, string.Format("exception : {0}, {1}", err.GetType(), err.Message));
            }
        }

        /// <summary>
        /// Returns false only if the socket is not Open when checked. Otherwise it returns true
        /// whether or not the send completes.
        /// </summary>
        internal bool SendMessage(string requestType, MemoryStream request, out string output)
        {
            output = "";
            Log.Info(LogTag, "SendMessage requestType = " + requestType);
            if (WebSocket?.State != WebSocketState.Open)
            {
                Log.Info(LogTag, "[SendMessage]Websocket connection is not established.");
                return false;
            }

            try
            {
                // The text sent is requestType. Wait returns false after 5000 ms and that result
                // is ignored. Send errors arrive wrapped in an AggregateException and are only
                // logged.
                SendMessageAsyncInternal(requestType).Wait(5000);
            }
            catch (Exception e)
            {
                Log.Info(LogTag, string.Format("exception : {0}, {1}", e.GetType(), e.Message));
            }
            return true;
        }

        private static int GetTimeInMs()
        {
            TimeSpan diff = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            // The modulo keeps the value below 1,000,000,000, which fits in an int. Example:
            // 1,700,000,123,456 ms total gives 123,456.
            int time_in_ms = (int)(diff.TotalMilliseconds % 1000000000);
            return time_in_ms;
        }

        private void OnMessage(String response)
        {
            Log.Info(LogTag, "OnMessage");

            Log.Info(LogTag, "response : " + response);
            // Null and empty messages are dropped before they reach the Channel.
            if (response == null)
            {
                Log.Info(LogTag, "response is null");
                return;
            }
            else if (response.CompareTo("") == 0)
            {
                Log.Info(LogTag, "response is empty");
                return;
            }

            // With no Channel set, non-empty messages are dropped without notice.
            if (Proxy != null)
            {
                Log.Info(LogTag, "Unknown message");
                Proxy.CallInternalCallback(ProxyCallbackTypes.ProxyCallbackOnMessage, response);
            }
        }

        private void OnError()
        {
            Log.Info(LogTag, "OnError");

            if (Proxy != null)
            {
                // The Channel receives only the fixed string "error", with no detail about what
                // failed.
                Proxy.CallInternalCallback(ProxyCallbackTypes.ProxyCallbackOnError, "error");
            }
        }
    }
}
