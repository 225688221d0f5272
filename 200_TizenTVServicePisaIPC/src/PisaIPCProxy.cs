/*
 * Wraps a WebSocket connection held in PisaIPCProxyWebSocket behind blocking and async calls that
 * send plain messages, bundles and method calls, and it routes incoming events to registered
 * callbacks. The constructor creates the socket wrapper and fills the internal and user callback
 * tables with empty holders. It then registers its own static open, close and message handlers in
 * the internal table, passing itself as data. Those handlers forward events to the user callback
 * for the matching slot or, for bundle requests, to the bundle callback. Every outgoing payload is
 * JSON tagged with a request type of "message", "bundle" or "method".
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tizen.Security;
using Tizen.TV.Security.Privilege;
using Tizen.TV.System;

namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// Class for PISA IPC Proxy
    /// </summary>
    public class PisaIPCProxy
    {
        /// <summary>
        /// These fields are static, so every instance shares them; they start at 1.0.0 and
        /// PrintBuildInformation overwrites them each time a proxy is constructed.
        /// </summary>
        internal static int PisaIPCVersionMajor = 1;
        internal static int PisaIPCVersionMinor = 0;
        internal static int PisaIPCVersionBulid = 0;

        /// <summary>
        /// default constructor
        /// </summary> 
        public PisaIPCProxy()
        {
            PisaPrivilegeCheck privilegeCheck = new PisaPrivilegeCheck();

            PrintBuildInformation();

            // Created before the callback tables are filled; every connect, send and call method
            // goes through this handle.
            WebSocketHandle = new PisaIPCProxyWebSocket(this);
            // Indexes 0 to 3 cover the four-element callback arrays; each slot gets an empty
            // holder so Register, Unregister and Call methods can set or read Callback without
            // checking the element for null.
            for (int i = 0; i < 4; i++)
            {
                InternalCallbacks[i] = new PisaIpcProxyInternalCallbackClass()
                {
                    Callback = null,
                    Data = null,
                };
                UserCallbacks[i] = new PisaIpcProxyUserCallbackClass()
                {
                    Callback = null,
                    Data = null,
                };
            }
            BundleCallback = new PisaIpcProxyBundleCallbackClass()
            {
                Callback = null,
                Data = null,
            };
            // The static handlers get this proxy as their data, so they can cast it back and reach
            // UserCallbacks.
            RegisterInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnOpen, PisaIpcProxyCallbackOnOpen, this);
            RegisterInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnClose,PisaIpcProxyCallbackOnClose, this);
            RegisterInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnMessage, PisaIpcProxyCallbackOnMessage, this);
        }

        
        /// <summary>
        /// Reads the assembly's informational version, copies its first three digit runs into the
        /// static version fields, and logs the module path and file write time; any exception is
        /// logged and swallowed so construction continues.
        /// </summary>
        private void PrintBuildInformation()
        {
            try
            {
                AssemblyInformationalVersionAttribute info = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                if (info == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "Can not get Informational Version Attribute, build has some errors.");
                    return;
                }
                string version = info.InformationalVersion;

                string location = Assembly.GetExecutingAssembly().Location;
                DateTime date = new FileInfo(location).LastWriteTime;

                if (version != null) {
                    // Each run of digits is one match, so a version of "1.4.12" yields 1, 4 and 12
                    // for major, minor and build.
                    Regex regEx = new Regex("([0-9]+)");
                    MatchCollection matches = regEx.Matches(version);

                    if (matches.Count != 3)
                    {
                        InternalLog.Error("PISA_DOT_NET_IPC", "Version is wrong : " + version);
                    }

                    // A fixed culture makes int.Parse independent of the device's regional
                    // settings.
                    var numberCultureInfo = new global::System.Globalization.CultureInfo("en-US");

                    PisaIPCVersionMajor = int.Parse(matches[0].Value, numberCultureInfo);
                    PisaIPCVersionMinor = int.Parse(matches[1].Value, numberCultureInfo);
                    PisaIPCVersionBulid = int.Parse(matches[2].Value, numberCultureInfo);

                    InternalLog.Error("PISA_DOT_NET_IPC", "Module: " + location);
                    InternalLog.Error("PISA_DOT_NET_IPC", $"Version : {PisaIPCVersionMajor}.{PisaIPCVersionMinor}.{PisaIPCVersionBulid} ({date})");
                }
                else
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "Version is null, build has some errors.");
                }
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"Connected exception : {e.GetType()}, {e.Message}");
            }
        }
        
        /// <summary>
        /// Runs the async connect on the thread pool and blocks the caller until it finishes; a
        /// fault inside surfaces through Result as an exception, which is logged and turned into
        /// false.
        /// </summary>
        public bool SetConnect(int port, String appId)
        {
            bool ret = false;
            try
            {
                ret = Task.Run(() => WebSocketHandle.SetConnectAsync(port, appId)).Result;
            }
            catch (Exception error)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"Connected exception : {error.GetType()}, {error.Message}");
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Awaitable form of SetConnect with the same rule: any exception becomes false.
        /// </summary>
        public async Task<bool> SetConnectAsync(int port, string appId)
        {
            try
            {
                return await WebSocketHandle.SetConnectAsync(port, appId);
            }
            catch (Exception err)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"Connected exception : {err.GetType()}, {err.Message}");
                return false;
            }
        }

        public bool IsConnected()
        {
            return WebSocketHandle.IsConnected();
        }

        public void SetDisconnect()
        {
            WebSocketHandle.SetDisconnect();
        }
        /// <summary>
        /// Returns false when the handle is missing or any step throws; the reply string from the
        /// socket is discarded.
        /// </summary>
        public bool SendMessage(string message)
        {
            try
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "SendMessage : " + message);
                if (WebSocketHandle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "WebSocketHandle is null ");
                    return false;
                }

                MemoryStream messageStream = new MemoryStream();
                Utf8JsonWriter writer = new Utf8JsonWriter(messageStream);

                // Wraps the text in a one-member object, so an input of hi produces
                // {"message":"hi"} in messageStream.
                writer.WriteStartObject();
                writer.WriteString("message", message);
                writer.WriteEndObject();
                // Flush pushes the buffered bytes into messageStream before the stream is handed
                // to the socket.
                writer.Flush();
                writer.Dispose();

                return WebSocketHandle.SendMessage("message", messageStream, out _);
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"SendMessage Fail Exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Follows the same pattern as SendMessage, but the JSON comes from the bundle itself and
        /// the request type is "bundle".
        /// </summary>
        public bool SendBundle(PisaIPCBundle Bundle)
        {
            try
            {
                // The bundle is checked before the log line because that line calls GetJson on it;
                // the ?. lets a null JSON value log as an empty string.
                if (Bundle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handle is null ");
                    return false;
                }
                InternalLog.Info("PISA_DOT_NET_IPC", "SendBundle : " + Bundle.GetJson()?.ToString());
                if (WebSocketHandle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "WebSocketHandle is null ");
                    return false;
                }

                return WebSocketHandle.SendMessage("bundle", Bundle.GetJson(), out _);
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"SendBundle Fail Exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Sends a PisaIPCFunc with request type "method" and passes the reply back through result.
        /// result stays empty when the argument or handle is null or when an exception occurs, and
        /// an argument that is not a PisaIPCFunc fails the cast and is reported as false.
        /// </summary>
        public bool CallFunction(object pIpcFunc, out string result)
        {
            result = "";

            try
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "CallFunction");
                if (pIpcFunc == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handle is null ");
                    return false;
                }
                var ipcFunc = (PisaIPCFunc)(pIpcFunc);
                if (WebSocketHandle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "WebSocketHandle is null ");
                    return false;
                }
                return WebSocketHandle.SendMessage("method", ipcFunc.GetJson(), out result);
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"CallFunction Fail Exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Makes a blocking call through CallFunction and records its success flag on the
        /// PisaIPCFuncResult. It then extracts the "result" member from the reply JSON and stores
        /// it as that object's parameter stream.
        /// </summary>
        public bool CallFunctionResult(object funcSpec, object result)
        {
            try
            {
                if ((result == null) || (funcSpec == null))
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handle is null");
                    return false;
                }

                PisaIPCFuncResult funcResult = (PisaIPCFuncResult)result;

                String resultFunction;

                // The send outcome is stored first, so GetResult below reports whether the call
                // itself succeeded.
                funcResult.SetResult(CallFunction(funcSpec, out resultFunction));

                // When the call failed, resultFunction is still empty, so parsing it throws and
                // the outer catch returns false.
                JsonDocument data = JsonDocument.Parse(resultFunction);
                JsonElement root = data.RootElement;

                try
                {
                    // ToString on an object element gives its raw JSON text, which is parsed again
                    // so it can be written on its own. For a reply of {"result":{"a":1}} the
                    // stored stream holds {"a":1}. A reply without "result" throws
                    // KeyNotFoundException, which the catch below handles.
                    JsonDocument resultParam = JsonDocument.Parse(root.GetProperty("result").ToString());

                    MemoryStream messageStream = new MemoryStream();
                    Utf8JsonWriter writer = new Utf8JsonWriter(messageStream);

                    resultParam.WriteTo(writer);
                    writer.Flush();
                    writer.Dispose();
                    messageStream.Dispose();

                    funcResult.SetJsonParam(messageStream);
                    InternalLog.Debug("PISA_DOT_NET_IPC", "result : " + funcResult.GetParamJson().ToString());

                    resultParam.Dispose();

                    return funcResult.GetResult();
                }
                catch (Exception e)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", $"result response is null : {e.GetType()}, {e.Message}");
                    return false;
                }
                finally
                {
                    // Runs on every exit from the inner block, including its return statements.
                    data.Dispose();
                }

            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"CallFunctionResult Fail Exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Packages the function JSON with the caller's callback and data under request type
        /// "method" and passes it to the socket's async send. It returns right after that hand-off
        /// without waiting for a reply, and errors are only logged.
        /// </summary>
        public void CallFunctionAsync(PisaIPCFunc pIpcFunc, PisaIPCProxyCallback callback, object data)
        {
            try
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "CallFunctionAsync start");
                if (pIpcFunc == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handle is null ");
                    return;
                }
                RequestAsyncData requestAsyncData = new RequestAsyncData("method", pIpcFunc.GetJson(), callback, data);

                WebSocketHandle.SendMessageAsync(requestAsyncData);

                InternalLog.Info("PISA_DOT_NET_IPC", "CallFunctionAsync end");
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"CallFunctionAsync Fail Exception : {e.GetType()}, {e.Message}");
            }
        }

        /// <summary>
        /// The int value of the enum is the array index, so a value outside 0 to 3 throws
        /// IndexOutOfRangeException. A second registration for the same type overwrites the first.
        /// </summary>
        internal void RegisterInternalCallback(PisaIPCProxyCallbackTypes callbackType, PisaIPCProxyInternalCallback callback, object data)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "RegisterInternalCallback" + ((int)callbackType));
            InternalCallbacks[(int)callbackType].Callback = callback;
            InternalCallbacks[(int)callbackType].Data = data;
        }

        internal void UnregisterInternalCallback(PisaIPCProxyCallbackTypes callbackType)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "UnregisterInternalCallback" + ((int)callbackType));
            InternalCallbacks[(int)callbackType].Callback = null;
            InternalCallbacks[(int)callbackType].Data = null;
        }

        /// <summary>
        /// Follows the same slot rule as the internal table; registering again for a type replaces
        /// the earlier callback and data.
        /// </summary>
        public void RegisterUserCallback(PisaIPCProxyCallbackTypes callbackType, PisaIPCProxyCallback callback, object data)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "RegisterUserCallback" + ((int)callbackType));
            UserCallbacks[(int)callbackType].Callback = callback;
            UserCallbacks[(int)callbackType].Data = data;
        }

        public void UnregisterUserCallback(PisaIPCProxyCallbackTypes callbackType)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "UnregisterUserCallback" + ((int)callbackType));
            UserCallbacks[(int)callbackType].Callback = null;
            UserCallbacks[(int)callbackType].Data = null;
        }

        /// <summary>
        /// Only one bundle callback is kept, and a later registration replaces it.
        /// </summary>
        public void RegisterBundleCallback(PisaIPCProxyBundleCallback callback, object data)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "RegisterBundleCallback");
            BundleCallback.Callback = callback;
            BundleCallback.Data = data;
        }
        public void UnregisterBundleCallback()
        {
            BundleCallback.Callback = null;
            BundleCallback.Data = null;
        }

        /// <summary>
        /// Invokes the internal slot for the type with its stored data; returns false when nothing
        /// is registered and true after the callback returns.
        /// </summary>
        internal bool CallInternalCallback(PisaIPCProxyCallbackTypes callbackType, string str)
        {
            int czid = (int)callbackType;
            if (InternalCallbacks[czid].Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "type(" + czid + ") callback not registered ");
                return false;
            }

            InternalCallbacks[czid].Callback(str, InternalCallbacks[czid].Data);
            return true;
        }

        /// <summary>
        /// User-table counterpart of CallInternalCallback, with the same false and true results.
        /// </summary>
        internal bool CallUserCallback(PisaIPCProxyCallbackTypes callbackType, string str)
        {
            int czid = (int)callbackType;
            if (UserCallbacks[czid].Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "type(" + czid + ") callback not registered ");
                return false;
            }

            UserCallbacks[czid].Callback(str, UserCallbacks[czid].Data);
            return true;
        }

        /// <summary>
        /// Wraps the received JSON stream in a new PisaIPCBundle, then passes it to the bundle
        /// callback along with the data given at registration.
        /// </summary>
        internal bool CallBundleCallback(MemoryStream param)
        {
            if (BundleCallback.Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "BundleCallback not registered ");
                return false;
            }
            PisaIPCBundle bundle = new PisaIPCBundle();
            bundle.SetJsonParam(param);
            BundleCallback.Callback(bundle, BundleCallback.Data);
            return true;
        }

        /// <summary>
        /// Registered as the internal open handler with the proxy as data. It forwards the event
        /// string to user slot 0, or logs when that slot is empty.
        /// </summary>
        private static void PisaIpcProxyCallbackOnOpen(string str, object data)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "PisaIpcProxyCallbackOnOpen");
            PisaIPCProxy handler = (PisaIPCProxy)data;
            int czid = 0;

            if (handler.UserCallbacks[czid].Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "type(" + czid + ") callback not registered ");
            }
            else
            {
                handler.UserCallbacks[czid].Callback(str, handler.UserCallbacks[czid].Data);
            }
        }

        /// <summary>
        /// Close counterpart of the open handler, forwarding to user slot 1.
        /// </summary>
        private static void PisaIpcProxyCallbackOnClose(string str, object data)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "PisaIpcProxyCallbackOnClose");
            PisaIPCProxy handler = (PisaIPCProxy)data;
            int czid = 1;

            if (handler.UserCallbacks[czid].Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "type(" + czid + ") callback not registered ");
            }
            else
            {
                handler.UserCallbacks[czid].Callback(str, handler.UserCallbacks[czid].Data);
            }
        }

        /// <summary>
        /// Dispatches an incoming JSON message. A request_type of "bundle" sends request.bundle to
        /// the bundle callback as a stream, and any other value sends the string request.message to
        /// the user message callback. For example,
        /// {"request_type":"message","request":{"message":"hi"}} delivers hi.
        /// </summary>
        private static void PisaIpcProxyCallbackOnMessage(string str, object data)
        {
            try
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "PisaIpcProxyCallbackOnMessage");

                PisaIPCProxy pisaIPCProxyHandle = (PisaIPCProxy)data;
                if (pisaIPCProxyHandle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handler is null");
                    return;
                }

                InternalLog.Info("PISA_DOT_NET_IPC", str);

                JsonDocument data2 = JsonDocument.Parse(str);
                JsonElement root = data2.RootElement;

                try
                {
                    // A missing request_type, request, bundle or message member throws
                    // KeyNotFoundException, which the inner catch logs before returning.
                    JsonElement request_type = root.GetProperty("request_type");
                    JsonElement request = root.GetProperty("request");

                    // Only an exact "bundle" takes this branch; every other request type is
                    // treated as a plain message.
                    if (request_type.ToString().CompareTo("bundle") == 0)
                    {
                        JsonDocument paramData = JsonDocument.Parse(request.GetProperty("bundle").ToString());

                        MemoryStream messageStream = new MemoryStream();
                        Utf8JsonWriter writer = new Utf8JsonWriter(messageStream);

                        paramData.WriteTo(writer);
                        writer.Flush();
                        writer.Dispose();
                        paramData.Dispose();

                        pisaIPCProxyHandle.CallBundleCallback(messageStream);
                    }
                    else
                    {
                        // ToString on a string element returns its unescaped value, which becomes
                        // the text passed to the user callback.
                        string messageFromDeveloper = request.GetProperty("message").ToString();

                        if (messageFromDeveloper != null)
                        {
                            pisaIPCProxyHandle.CallUserCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnMessage, messageFromDeveloper);
                        }
                    }
                }
                catch (Exception err)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "parameter is null : " + err.Message);
                    return;
                }
                finally
                {
                    // Disposes the parsed document on the success path and on the logged failure
                    // path alike.
                    data2.Dispose();
                }
            }
            catch (NullReferenceException errr)
            {
                // Only NullReferenceException is caught at this level, so other exceptions, such
                // as a parse failure of str, leave this method.
                InternalLog.Error("PISA_DOT_NET_IPC", "errer detected : " + errr.Message);
            }
        }

        /// <summary>
        /// A single holder created in the constructor; its Callback is null until
        /// RegisterBundleCallback runs.
        /// </summary>
        private PisaIpcProxyBundleCallbackClass BundleCallback;
        private PisaIPCProxyWebSocket WebSocketHandle = null;
        /// <summary>
        /// Indexed by the int value of PisaIPCProxyCallbackTypes; the constructor places the
        /// proxy's own open, close and message handlers here.
        /// </summary>
        private PisaIpcProxyInternalCallbackClass[] InternalCallbacks = new PisaIpcProxyInternalCallbackClass[4];

        /// <summary>
        /// Pairs an internal callback with the data object passed back to it on every invocation.
        /// </summary>
        private class PisaIpcProxyInternalCallbackClass
        {
            public PisaIPCProxyInternalCallback Callback { get; set; }
            public object Data { get; set; }
        }

        /// <summary>
        /// Indexed the same way as InternalCallbacks; holds the application callbacks that the
        /// internal handlers forward to.
        /// </summary>
        private PisaIpcProxyUserCallbackClass[] UserCallbacks = new PisaIpcProxyUserCallbackClass[4];
        private class PisaIpcProxyUserCallbackClass
        {
            public PisaIPCProxyCallback Callback { get; set; }
            public object Data { get; set; }
        }
        private class PisaIpcProxyBundleCallbackClass
        {
            public PisaIPCProxyBundleCallback Callback { get; set; }
            public object Data { get; set; }
        }
    }
}
