/*
 * Keeps one WebSocket client to a server on localhost and turns its asynchronous messages into
 * blocking request/response calls. SetConnectAsync connects with retries, starts the StartListen
 * loop in the background, and then registers the app with a hashed token. It raises the proxy's
 * open callback only after that registration succeeds. SendMessage wraps each request in an
 * envelope with a random uniqueKey, parks a WaitItem under that key and blocks until StartListen
 * hands the matching reply to OnMessage, which sets the item's event. Messages that match no
 * pending key go to the proxy's message callback. Connect and disconnect are serialized by one
 * semaphore, and the connected and listening flags each sit behind their own lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.WebSockets;
using System.Text.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.Pisa.IPC
{
    internal class PisaIPCProxyWebSocket
    {

        /// <summary>
        /// One pending SendMessage call: OnMessage stores the raw reply text in Ret and then sets
        /// AutoEvent, which wakes the thread blocked in SendMessage; StartTick is only used to log
        /// how long the reply took.
        /// </summary>
        class WaitItem
        {
            public string Ret = null;
            public int StartTick = 0;
            public AutoResetEvent AutoEvent = new AutoResetEvent(false);
        }

        private const string LogTag = "PISA_DOT_NET_IPC";

        /// <summary>
        /// Guards Connected; IsConnected and SetIsConnected are the only readers and writers.
        /// </summary>
        private readonly object ThisLock = null;
        /// <summary>
        /// Guards StartLitening, which StartListen writes from its background task and
        /// SetConnectAsync reads.
        /// </summary>
        private readonly object ThisLockForStartLiten = null;

        /// <summary>
        /// Set true by OnConnect once ConnectAsync completes and false by OnDisconnect;
        /// SetDisconnect only closes the socket while this is true.
        /// </summary>
        private bool Connected = false;
        private bool StartLitening = false;

        private const int ReceiveChunkSize = 1024;

        internal const int DefaultConnectionTimeoutInMs = 5000;  // 5 secs
		internal const int FirstConnectionTimeoutInMs = 15000;   // 15 secs

        private string ClientAppId = null;
        private PisaIPCProxy Proxy = null;

        /// <summary>
        /// Single-slot semaphore held for the whole of SetConnectAsync and SetDisconnect, so a
        /// connect and a disconnect never overlap.
        /// </summary>
        private readonly SemaphoreSlim readLock = new SemaphoreSlim(1, 1);
        private ClientWebSocket WebSocket = null;
        /// <summary>
        /// Pending requests keyed by uniqueKey, shared between caller threads in SendMessage and
        /// the listener in OnMessage; every access locks the dictionary itself.
        /// </summary>
        private Dictionary<int, WaitItem> WaitItems = null;
        private bool IsDisconnecting = false;

        internal PisaIPCProxyWebSocket(PisaIPCProxy proxy)
        {
            InternalLog.Info(LogTag, "PisaIPCProxyWebSocket create ");
            WebSocket = new ClientWebSocket();
            WaitItems = new Dictionary<int, WaitItem>();
            ThisLock = new object();
            ThisLockForStartLiten = new object();
            Proxy = proxy;
			IsDisconnecting = false;
        }

        /// <summary>
        /// Returns true at once if the socket is open and the listener is running; otherwise
        /// reconnects, starts listening and registers appId, returning false if either step fails.
        /// </summary>
        internal async Task<bool> SetConnectAsync(int port, string appId)
        {
            await readLock.WaitAsync();
            InternalLog.Info(LogTag, $" {readLock.CurrentCount} tasks can enter the semaphore.");

            try
            {
                if(WebSocket.State == WebSocketState.Open && IsStartLitening() == true)
                {
                    InternalLog.Error(LogTag, $" Already connected {ClientAppId} to {port}");
                    return true;
                }

                InternalLog.Info(LogTag, $"start  ConnectAsync port({port}) appId({appId})");
                ClientAppId = appId;
                InternalLog.Info(LogTag, "Check WebSocket State and Retry Connect Async");

                // The lambda returns true only when it sees an Open socket and throws
                // WebSocketException in every other case, which makes Retry call it again. A
                // successful connect therefore still falls through to the throw, and the next
                // attempt sees Open and returns true.
                bool Ret = await Retry(async (TimeoutInMs) =>
                {
                    switch (WebSocket.State)
                    {
                        case WebSocketState.Open:
                            InternalLog.Error(LogTag, $"WebSocket is Opened!");
                            return true;
                        case WebSocketState.None:
                        case WebSocketState.CloseSent:
                        case WebSocketState.CloseReceived:
                        case WebSocketState.Closed:
                        case WebSocketState.Aborted:
                            InternalLog.Error(LogTag, $"WebSocket (Re)try connect!");
                            // Any socket that is not Open or Connecting is aborted and replaced,
                            // because a ClientWebSocket cannot connect a second time.
                            WebSocket.Abort();
                            WebSocket = new ClientWebSocket();
                            await ConnectAsync(port, TimeoutInMs);
                            break;
                        case WebSocketState.Connecting:
                            InternalLog.Error(LogTag, $"WebSocket is connecting");
                            await Task.Delay(500);
                            break;
                        default:
                            InternalLog.Error(LogTag, $"WebSocket state is wrong");
                            break;
                    }
                    throw new WebSocketException($"Retry Connect : State({WebSocket.State})");
                });

                if (Ret == true)
                {
                    // The listener must run before RegisterAppId, because the registration reply
                    // only reaches SendMessage through StartListen and OnMessage.
                    _ = Task.Run(() => StartListen());
                    if (await RegisterAppId(appId) == true)
                    {
                        OnHandShakingDone();
                    }
                    else
                    {
                        InternalLog.Error(LogTag, appId + " is not Registered, Websocket will disconnect ");
                        // SetDisconnect is async void and first waits on readLock, which this
                        // method still holds, so the disconnect actually runs after the finally
                        // block releases it.
                        SetDisconnect();
                        Ret = false;
                    }
                    InternalLog.Info(LogTag, "end  ConnectAsync");
                }
                else
                {
                    InternalLog.Error(LogTag, "ConnectAsync fail, Websocket handle clear");
                    // Drops the failed socket so the next SetConnectAsync starts from a fresh
                    // instance.
                    WebSocket.Abort();
                    WebSocket = new ClientWebSocket();
                }

                return Ret;
            }
            catch (Exception err)
            {
                InternalLog.Error(LogTag, $"Connected exception : {err.GetType()}, {err.Message}");
                return false;
            }
            finally
            {
                readLock.Release();
                InternalLog.Info(LogTag, " Release semaphore");
            }
        }

        /// <summary>
        /// Builds the registration JSON, sends it as a "register/v2" request through SendMessage
        /// and reports whether a reply arrived in time; the reply's content is only logged, and any
        /// exception yields false.
        /// </summary>
        internal async Task<bool> RegisterAppId(string appId)
        {
            try
            {
                string IpcClient = "csapi-tv-service-pisa";

                MemoryStream Request = new MemoryStream();
                Utf8JsonWriter wit = new Utf8JsonWriter(Request);
                wit.WriteStartObject();

                // The same Timestamp value goes into the token and into the "timestamp" field.
                int Timestamp = GetTimeStamp();
                string Key = GenerateToken(IpcClient, Timestamp);

                string Result = "";

                wit.WriteString("register", appId);
                wit.WriteNumber("pisaIpcVersionMajor", PisaIPCProxy.PisaIPCVersionMajor);
                wit.WriteNumber("pisaIpcVersionMinor", PisaIPCProxy.PisaIPCVersionMinor);
                wit.WriteNumber("pisaIpcVersionBuild", PisaIPCProxy.PisaIPCVersionBulid);
                wit.WriteString("pisaIpcClient", IpcClient);
                wit.WriteString("authKey", Key);
                wit.WriteNumber("timestamp", Timestamp);

                using (Process CurrentProcess = Process.GetCurrentProcess())
                {
                    wit.WriteNumber("pid", CurrentProcess.Id);
                }

                wit.WriteEndObject();
                wit.Flush();
                wit.Dispose();

                // SendMessage blocks its thread while it waits for the reply, so it runs on the
                // thread pool here.
                if (await Task.Run(() => SendMessage("register/v2", Request, out Result)) == false)
                {
                    InternalLog.Error(LogTag, "register app id fail(" + appId + ")");
                    return false;
                }

                InternalLog.Error(LogTag, "register app id success(" + appId + ")");
                InternalLog.Info(LogTag, "result : " + Result);

                return true;
            }
            catch (Exception err)
            {
                InternalLog.Error(LogTag, "Register exception fail : " + err.Message);
                return false;
            }
        }

        /// <summary>
        /// Calls func until it returns, passing 15000 ms on the first attempt and 5000 ms after
        /// that. Only a WebSocketException triggers another attempt; other exceptions propagate to
        /// the caller. Attempts are numbered from 0, and the loop stops after attempt 10 fails, so
        /// func runs at most 11 times before the method returns false.
        /// </summary>
        internal async Task<bool> Retry(Func<int, Task<bool>> func)
        {
            int TimeoutInMs = FirstConnectionTimeoutInMs;
            for (int i = 0; ; TimeoutInMs = DefaultConnectionTimeoutInMs, i++)
            {
                try
                {
                    return await func(TimeoutInMs);
                }
                catch (WebSocketException exc)
                {
                    InternalLog.Error(LogTag, $"Retry after attempt #{i} failed with {exc.Message}");
                    if (i >= 10) // 5 * 10 = 50 secs
                    {
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// async void, so callers cannot await it; it runs to the first await and the rest
        /// continues once readLock is free.
        /// </summary>
        internal async void SetDisconnect()
        {
            // The flag is set only after the semaphore is acquired, so this check only turns away
            // calls made while a disconnect already holds the semaphore.
            if(IsDisconnecting == true)
            {
                InternalLog.Error(LogTag, "SetDisconnect() is already called and not finished yet.");
                return;
            }

            await readLock.WaitAsync();
            IsDisconnecting = true;
            InternalLog.Info(LogTag, $" {readLock.CurrentCount} tasks can enter the semaphore.");

            try
            {
                // Pending WaitItems are dropped without being signalled, so any SendMessage still
                // waiting returns only when its own timeout expires.
                lock (WaitItems) { WaitItems.Clear(); }
                if (IsConnected())
                {
                    InternalLog.Error(LogTag, "Disconnect Websocket instance");
                    // OnDisconnect clears Connected and raises the close callback before the close
                    // handshake, so listeners hear of the close even if CloseAsync throws.
                    OnDisconnect();
                    await WebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    WebSocket.Dispose();
                }
            }
            catch (Exception err)
            {
                InternalLog.Error(LogTag, $"SetDisconnect exception : {err.GetType()}, {err.Message}");
                if (IsConnected() == true)
                {
                    OnDisconnect();
                    WebSocket.Dispose();
                }
            }
            finally
            {
				IsDisconnecting = false;
                readLock.Release();
                InternalLog.Info(LogTag, " Release semaphore");
            }
        }

        /// <summary>
        /// Fills responseRoot with {"stat":"fail","message":errMsg,"result":false}, the body that
        /// SendMessage returns in output whenever no reply is delivered.
        /// </summary>
        private void WriteErrorMessageString(out MemoryStream responseRoot,string errMsg)
        {
            MemoryStream ms = new MemoryStream();
            Utf8JsonWriter writer = new Utf8JsonWriter(ms);
            writer.WriteStartObject();
            writer.WriteBoolean("result", false);
            writer.WriteEndObject();
            writer.Flush();
            writer.Dispose();

            responseRoot = new MemoryStream();
            Utf8JsonWriter rootWriter = new Utf8JsonWriter(responseRoot);
            rootWriter.WriteStartObject();
            rootWriter.WriteString("stat", "fail");
            rootWriter.WriteString("message", errMsg);
            rootWriter.WriteBoolean("result", false);
            rootWriter.WriteEndObject();
            rootWriter.Flush();
            rootWriter.Dispose();
        }

        /// <summary>
        /// Blocking request/response call. It returns true with the reply JSON in output, or false
        /// with the fail body from WriteErrorMessageString. The only exception is a socket that is
        /// not open, which gives false with an empty output. Parsing errors in request happen
        /// before the try and reach the caller.
        /// </summary>
        internal bool SendMessage(string requestType, MemoryStream request, out string output)
        {
            output = "";
            InternalLog.Info(LogTag, "SendMessage requestType = " + requestType);
            if (WebSocket.State != WebSocketState.Open)
            {
                InternalLog.Error(LogTag, "[SendMessage]Websocket connection is not established.");
                return false;
            }
            // Reply wait in milliseconds, 10000 unless the request carries a "timeout" property;
            // for example {"timeout":3000} waits 3 s for the reply.
            int TimeoutSeconds = 10 * 1000;
            // ToArray copies the whole stream regardless of its position, so request must hold
            // exactly one JSON document.
            JsonDocument j2 = JsonDocument.Parse(request.ToArray());
            JsonElement j3 = j2.RootElement;
            if (j3.TryGetProperty("timeout", out JsonElement timeOut))
            {
                TimeoutSeconds = timeOut.GetInt32();
            }

            InternalLog.Debug(LogTag, $"Set Timeout ({TimeoutSeconds})ms");
            MemoryStream ms = new MemoryStream();
            Utf8JsonWriter doc = new Utf8JsonWriter(ms);
            doc.WriteStartObject();
            doc.WriteString("request_type", requestType);
            doc.WritePropertyName("request");
            // The caller's request is embedded unchanged under "request"; request_type, uniqueKey,
            // timestamp and caller make up the envelope the server sees.
            JsonSerializer.Serialize(doc, j3);
            Random random = new Random();
            int uniqueKey = random.Next();
            doc.WriteNumber("uniqueKey", uniqueKey);
            int StartTick = GetTimeInMs();
            doc.WriteNumber("timestamp", StartTick);
            doc.WriteString("caller", ClientAppId);
            doc.WriteEndObject();
            doc.Flush();
            doc.Dispose();

            string requestWithType = Encoding.UTF8.GetString(ms.ToArray());
            WaitItem newItem = new WaitItem();
            newItem.StartTick = StartTick;
            // Registered before sending so a reply that arrives quickly still finds its WaitItem.
            lock (WaitItems) { WaitItems[uniqueKey] = newItem; }
            MemoryStream responseRoot = null;
            string errorResult = "exception";
            bool output_result = false;

            try
            {
                newItem.AutoEvent.Reset();
                // Two separate limits apply: up to 10 s for the send itself, then TimeoutSeconds
                // for the reply. Wait wraps a failed send in AggregateException, which the catch
                // below unpacks.
                if (SendMessageAsyncInternal(requestWithType).Wait(10 * 1000) == true)
                {
                    if (newItem.AutoEvent.WaitOne(TimeoutSeconds) == true)
                    {
                        InternalLog.Info(LogTag, $"response detected ({uniqueKey}) key.");
                        InternalLog.Info(LogTag, "Success sending message : " + requestWithType);
                        InternalLog.Info(LogTag, "Success recived message :" + newItem.Ret);

                        responseRoot = new MemoryStream();
                        // The reply is parsed and written out again, so invalid reply JSON throws
                        // here and ends up in the generic exception branch.
                        JsonDocument wit = JsonDocument.Parse(newItem.Ret);
                        Utf8JsonWriter writer = new Utf8JsonWriter(responseRoot);
                        wit.WriteTo(writer);
                        writer.Flush();
                        writer.Dispose();
                        wit.Dispose();
                        output_result = true;
                    }
                    else
                    {
                        InternalLog.Error(LogTag, $"Error : Timeout ({TimeoutSeconds})ms for no response or not working StartListen ({requestWithType})");
                        WriteErrorMessageString(out responseRoot, "NoResponse");
                        output_result = false;
                    }

                }
                else
                {
                    InternalLog.Error(LogTag, "Error : SendMessageAsync Timeout (" + requestWithType + ")");
                    WriteErrorMessageString(out responseRoot, "Timeout");
                    output_result = false;
                }
            }
            catch (AggregateException err)
            {
                // The message of the last WebSocket, ObjectDisposed or NullReference inner
                // exception becomes the error message; other inner types leave "Occur
                // InnerExceptions".
                errorResult = "Occur InnerExceptions";
                foreach (Exception innerEx in err.InnerExceptions)
                {
                    InternalLog.Error(LogTag, $"exception : {innerEx.GetType()}, {innerEx.Message}");

                    switch (innerEx)
                    {
                        case WebSocketException _:
                            errorResult = innerEx.Message;
                            break;
                        case ObjectDisposedException _:
                            errorResult = innerEx.Message;
                            break;
                        case NullReferenceException _:
                            errorResult = innerEx.Message;
                            break;
                    }
                }
                WriteErrorMessageString(out responseRoot, errorResult);
                output_result = false;
            }
            catch (Exception err)
            {
                InternalLog.Error(LogTag, $"exception : {err.GetType()}, {err.Message}");
                WriteErrorMessageString(out responseRoot, "exception");
                output_result = false;
            }

            InternalLog.Info(LogTag, $"WaitItems remove ({uniqueKey}) key.");
            // The entry is removed on every path through the try, so a reply that arrives later
            // finds no key and goes to the proxy's message callback instead.
            lock (WaitItems) { WaitItems.Remove(uniqueKey); }
            InternalLog.Debug(LogTag, "response to client : " + Encoding.UTF8.GetString(responseRoot.ToArray()));
            output = Encoding.UTF8.GetString(responseRoot.ToArray());
            j2.Dispose();
            return output_result;
        }

        private async Task ConnectAsync(int port, int timeout)
        {
            try
            {
                if (port > 0)
                {
                    string UriStr = "ws://localhost:";
                    UriStr += port.ToString();
                    InternalLog.Info(LogTag, "serverUri is " + UriStr);
                    Uri ServerUri = new Uri(UriStr);
                    InternalLog.Info(LogTag, "ConnectAsync with " + (timeout / 1000).ToString() + " secs timeout");
                    int StartTick = GetTimeInMs();

                    using (var source = new CancellationTokenSource())
                    {
                        source.CancelAfter(timeout);
                        await WebSocket.ConnectAsync(ServerUri, source.Token);
                    }
                    InternalLog.Info(LogTag, "ConnectAsync done. Call OnConnect()");
                    int EndTick = GetTimeInMs();
                    InternalLog.Info(LogTag, "ConnectAsync elapsed : " + (EndTick - StartTick).ToString() + " ms (" + ((EndTick - StartTick) / 1000.0).ToString() + " secs)");
                    OnConnect();
                }
                else
                {
                    InternalLog.Error(LogTag, "Websocket ConnectAsync Port is null");
                }
            }
            catch (Exception err)
            {
                InternalLog.Error(LogTag, $"Websocket ConnectAsync Exception {err.HResult} = {err.Message}");
            }
        }

        /// <summary>
        /// Background receive loop that runs while the socket is open. Each pass reads one whole
        /// message in 1024-byte chunks and hands it to OnMessage. A close frame or any exception,
        /// including one thrown by OnMessage, clears the listening flag and starts SetDisconnect.
        /// </summary>
        private async Task StartListen()
        {
            InternalLog.Info(LogTag, "StartListen");
            var Buffer = new byte[ReceiveChunkSize];

            try
            {
                while (WebSocket.State == WebSocketState.Open)
                {
                    var StringResult = new StringBuilder();
                    // A new Decoder per message keeps multi-byte UTF-8 characters intact when they
                    // are split across two chunks.
                    var Utf8Decoder = Encoding.UTF8.GetDecoder();
                    SetIsStartLitening(true);

                    WebSocketReceiveResult Result;
                    do
                    {
                        Result = await WebSocket.ReceiveAsync(new ArraySegment<byte>(Buffer), CancellationToken.None);

                        if (Result.MessageType == WebSocketMessageType.Close)
                        {
                            InternalLog.Error(LogTag, "StartListen closed");
                            SetIsStartLitening(false);
                            SetDisconnect();

                            return;
                        }

                        var Chars = new char[Utf8Decoder.GetCharCount(Buffer, 0, Result.Count)];
                        Utf8Decoder.GetChars(Buffer, 0, Result.Count, Chars, 0);
                        StringResult.Append(Chars);
                    }
                    while (!Result.EndOfMessage);

                    InternalLog.Debug(LogTag, "OnMessage on Startlisten");
                    OnMessage(StringResult.ToString());
                }

                SetIsStartLitening(false);
            }
            catch (Exception err)
            {
                InternalLog.Error(LogTag, $"exception : {err.GetType()}, {err.Message}");
                SetIsStartLitening(false);
                SetDisconnect();
            }
        }

        /// <summary>
        /// Sends message as one complete text frame; a socket that is not open raises
        /// WebSocketException, which SendMessage sees wrapped in AggregateException.
        /// </summary>
        private async Task SendMessageAsyncInternal(string message)
        {
            if (WebSocket.State != WebSocketState.Open)
            {
                throw new WebSocketException("Connection is not open.");
            }

            await WebSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        /// <summary>
        /// Entry point for non-blocking requests: data must be a RequestAsyncData, otherwise the
        /// cast throws and is only logged. Its callback receives the output string whether
        /// SendMessage succeeded or not, together with the caller's UserData.
        /// </summary>
        internal async Task SendMessageAsync(object data)
        {
            try
            {
                InternalLog.Info(LogTag, "SendMessageAsync start");

                RequestAsyncData AsyncData = (RequestAsyncData)data;
                string Output = "";

                Task<bool> WaitAsyncTask = Task.Run(() => SendMessage(AsyncData.RequestType, AsyncData.Request, out Output));
                await WaitAsyncTask;

                PisaIPCProxyCallback callback = AsyncData.Callback;
                if (callback != null)
                {
                    InternalLog.Info(LogTag, "call callback");
                    callback?.Invoke(Output, AsyncData.UserData);
                }
                InternalLog.Info(LogTag, "SendMessageAsync end ");
            }
            catch (Exception err)
            {
                InternalLog.Error(LogTag, $"exception : {err.GetType()}, {err.Message}");
            }
        }

        internal bool IsStartLitening()
        {
            bool Ret = false;
            lock (ThisLockForStartLiten)
            {
                Ret = StartLitening;
            }

            return Ret;
        }

        private void SetIsStartLitening(bool startLitening)
        {
            lock (ThisLockForStartLiten)
            {
                StartLitening = startLitening;
            }
        }

        internal bool IsConnected()
        {
            bool Ret = false;
            lock (ThisLock)
            {
                Ret = Connected;
            }

            return Ret;
        }

        private void SetIsConnected(bool connected)
        {
            lock (ThisLock)
            {
                Connected = connected;
            }
        }

        private void OnConnect()
        {
            InternalLog.Info(LogTag, "OnConnect");
            SetIsConnected(true);
        }

        private void OnHandShakingDone()
        {
            InternalLog.Info(LogTag, "OnHandShakingDone");

            if (Proxy != null)
            {
                Proxy.CallInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnOpen, "open");
            }
        }

        private void OnDisconnect()
        {
            InternalLog.Info(LogTag, "OnDisConnect");
            SetIsConnected(false);

            if (Proxy != null)
            {
                Proxy.CallInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnClose, "close");
            }
        }

        /// <summary>
        /// Routes one received message. If its uniqueKey matches a pending WaitItem, the reply is
        /// stored and the waiting SendMessage is woken. Any other message, with or without a key,
        /// goes to the proxy's message callback. Invalid JSON throws from Parse and ends the
        /// StartListen loop.
        /// </summary>
        private void OnMessage(string response)
        {
            InternalLog.Info(LogTag, "OnMessage");
            InternalLog.Info(LogTag, "response : " + response);

            if (response == null)
            {
                InternalLog.Error(LogTag, "response is null");
                return;
            }

            if (response.CompareTo("") == 0)
            {
                InternalLog.Error(LogTag, "response is empty");
                return;
            }

            JsonDocument wit = JsonDocument.Parse(response);

            try
            {
                if (wit.RootElement.TryGetProperty("uniqueKey", out JsonElement ReceiveType))
                {
                    int uniqueKey = ReceiveType.GetInt32();
                    InternalLog.Info(LogTag, "key is : " + uniqueKey.ToString());
                    WaitItem witem = new WaitItem();
                    bool Found;
                    lock (WaitItems) { Found = WaitItems.TryGetValue(uniqueKey, out witem); }
                    if (Found == true)
                    {
                        int nowTick = GetTimeInMs();
                        nowTick -= witem.StartTick;
                        InternalLog.Info(LogTag, "response of " + uniqueKey.ToString()  + " Time elapsed : " + nowTick.ToString() + " ms");
                        witem.Ret = response;
						witem.AutoEvent.Set();

                        return;
                    }
                }

                if(Proxy != null)
                {
                    InternalLog.Info(LogTag, "Unknown message");
                    Proxy.CallInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnMessage, response);
                }
            }
            finally
            {
                wit.Dispose();
            }
        }

        private void OnError()
        {
            InternalLog.Error(LogTag, "OnError");

            if (Proxy != null)
            {
                Proxy.CallInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnError, "error");
            }
        }

        /// <summary>
        /// Hashes "serviceName|secret|timeStamp" with KeyUtil, using the secret that KeyUtil
        /// returns; only the first three characters of the hash are logged.
        /// </summary>
        internal static string GenerateToken(string serviceName, int timeStamp)
        {
            string bruteKey = "NotAValidSecret";
            KeyUtil keyUtil = new KeyUtil();
            bruteKey = keyUtil.GetSecretKey();
            string str = serviceName + "|" + bruteKey + "|" + timeStamp.ToString();
            string res = keyUtil.GetHash(str);
            InternalLog.Info(LogTag, "Hashed str: " + res.Substring(0, 3) + "...");
            return res;
        }

        /// <summary>
        /// Whole seconds since the Unix epoch; Convert.ToInt32 rounds the fractional seconds to the
        /// nearest integer and throws OverflowException once the count passes int.MaxValue.
        /// </summary>
        internal static int GetTimeStamp()
        {
            TimeSpan Span = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            int TimeStamp = Convert.ToInt32(Span.TotalSeconds);

            return TimeStamp;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch modulo 1,000,000,000, so the value fits in an int:
        /// 1,700,000,123,456 ms gives 123,456. Differences between two calls are only meaningful
        /// when no wrap falls between them.
        /// </summary>
        private static int GetTimeInMs()
        {
            TimeSpan Span = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            int TimeStamp = (int)(Span.TotalMilliseconds % 1000000000);

            return TimeStamp;
        }
    }
}
