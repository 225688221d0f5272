/*
 * Bridges managed callers to a native client and plugin API reached through Interop3, turning
 * native callbacks into awaitable tasks. A lazily created shared instance holds the native client
 * handle, one service session per service name, and TaskCompletionSource maps keyed by service or
 * plugin name. Each async method adds a map entry, starts the native call, and awaits the source
 * that the matching callback later completes. Every SmartthingsClient call except Initialize and
 * Finalize passes the client field, which stays IntPtr.Zero until ClientCreate sets it. Request
 * and notification results go to TransactionHandler by transaction handle, and discovery results
 * go to DiscoveryResultHandler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Tizen.Applications.Notification;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Disposal follows the standard pattern: a public Dispose plus a finalizer, both funnelling
    /// into Dispose(bool).
    /// </summary>
    internal class CapiWrapper : IDisposable
    {
        /// <summary>
        /// Cdecl delegate types that native code calls back into; their parameter layout has to
        /// match the native callback signatures or the marshalled arguments are misread.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientDestroyedCb(IntPtr client, IntPtr userData);

        /// <summary>
        /// Fired per discovered endpoint by the passive and active searches; bound to DeviceCb.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientDeviceDiscoveredCb(IntPtr client, string_t serviceName, EndpointDiscoveryResult result, IntPtr endpointH, IntPtr userData);

        /// <summary>
        /// List form used by StartActiveSearchAll and SetDeviceListDiscoveredCallback; bound to
        /// DeviceListCb, which also completes a pending search task.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientDeviceListDiscoveredCb(IntPtr client, string_t serviceName, EndpointDiscoveryResult result, IntPtr endpointListH, IntPtr userData);

        /// <summary>
        /// Result of RequestService; the transaction pointer is the key TransactionHandler uses to
        /// find the waiting request.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientRequestResultCb(IntPtr client, IntPtr serviceSessionH, IntPtr propertyListH, IntPtr transaction, Error error, IntPtr userData);

        /// <summary>
        /// Raised for a service session opened by SubscribeService; bound to ServiceNotificationCb.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientServiceNotificationCb(string_t serviceName, IntPtr serviceSessionH, IntPtr propertyListH, IntPtr transaction, Error error, IntPtr userData);

        /// <summary>
        /// Completion of SmartthingsPlugin.Load; bound to PluginLoadedCb.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void PluginLoadedCbDelegate(string_t pluginName, PluginLoadResult result, IntPtr userData);

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode runs the factory once, on the first read
        /// of Instance.
        /// </summary>
        private static readonly Lazy<CapiWrapper> instance = new Lazy<CapiWrapper>(() => new CapiWrapper());

        /// <summary>
        /// Pending ClientStartActiveSearchAllAsync waits, one per service name; a second request
        /// for a name already present is refused.
        /// </summary>
        private ConcurrentDictionary<string, TaskCompletionSource<EndpointDiscoveryResult>> searchTaskSourceDic;
        /// <summary>
        /// Pending PluginLoadAsync waits, one per plugin name.
        /// </summary>
        private ConcurrentDictionary<string, TaskCompletionSource<PluginLoadResult>> pluginTaskSourceDic;

        /// <summary>
        /// Session handles returned by SubscribeService; written under lockObject in
        /// ClientSubscribeService and read by ClientAddDevice and ClientRequestServiceAsync.
        /// </summary>
        private Dictionary<string, IntPtr> serviceSessionDic;     //key: service name

        private TransactionHandler transactionHandler;

        /// <summary>
        /// Serialises ClientSubscribeService's check-then-add on serviceSessionDic and the cleanup
        /// in Dispose(true).
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Native client handle from ClientCreate; IntPtr.Zero before that call or when creation
        /// fails.
        /// </summary>
        private IntPtr client = IntPtr.Zero;
        /// <summary>
        /// Makes Dispose idempotent; later calls return at once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The delegates handed to native code are kept in fields so they stay reachable for the
        /// garbage collector while native code may still invoke them; each is created once in the
        /// constructor and the same instance is passed to every native call.
        /// </summary>
        internal ClientDeviceDiscoveredCb RefClientDeviceDiscoveredCb;
        internal ClientDeviceListDiscoveredCb RefClientDeviceListDiscoveredCb;
        internal ClientServiceNotificationCb RefClientServiceNotificationCb;
        internal ClientRequestResultCb RefClientRequestResultCb;
        internal ClientDestroyedCb RefClientDestroyedCb;
        internal PluginLoadedCbDelegate RefPluginLoadedCb;

        private IntPtr endpoint = IntPtr.Zero;

        internal static CapiWrapper Instance
        {
            get
            {
                return instance.Value;
            }
        }

        /// <summary>
        /// Binds each callback delegate to its private handler before any native call can use it,
        /// then creates the empty maps and the transaction handler.
        /// </summary>
        internal CapiWrapper()
        {
            RefClientDeviceDiscoveredCb = new ClientDeviceDiscoveredCb(DeviceCb);
            RefClientDeviceListDiscoveredCb = new ClientDeviceListDiscoveredCb(DeviceListCb);
            RefClientServiceNotificationCb = new ClientServiceNotificationCb(ServiceNotificationCb);
            RefClientRequestResultCb = new ClientRequestResultCb(RequestResultCb);
            RefClientDestroyedCb = new ClientDestroyedCb(DestroyedCb);
            RefPluginLoadedCb = new PluginLoadedCbDelegate(PluginLoadedCb);

            searchTaskSourceDic = new ConcurrentDictionary<string, TaskCompletionSource<EndpointDiscoveryResult>>();
            pluginTaskSourceDic = new ConcurrentDictionary<string, TaskCompletionSource<PluginLoadResult>>();
            serviceSessionDic = new Dictionary<string, IntPtr>();

            transactionHandler = new TransactionHandler();
        }

        /// <summary>
        /// With disposing false only the disposed flag is set; managed members are left alone
        /// because they may already have been finalized.
        /// </summary>
        ~CapiWrapper()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, under lockObject it disposes the transaction handler, completes
        /// each pending plugin wait with LOAD_RESULT_LOADING_FAILED and each pending search with
        /// DISCOVERY_RESULT_INVALID, then clears all maps so the resumed awaiters find nothing to
        /// remove.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                lock (lockObject)
                {
                    transactionHandler.Dispose();

                    foreach (var task in pluginTaskSourceDic)
                    {
                        // TrySetResult returns false for a source that a callback has already
                        // completed, so only waits finished here are logged.
                        if (task.Value.TrySetResult(PluginLoadResult.LOAD_RESULT_LOADING_FAILED))
                        {
                            Logger.Info($"plugin Task ({task.Key}) done");
                        }
                    }
                    // After this clear, the awaiting PluginLoadAsync fails its TryRemove and
                    // returns LOAD_RESULT_LOADING_FAILED whatever result it was given.
                    pluginTaskSourceDic.Clear();

                    foreach (var task in searchTaskSourceDic)
                    {
                        if (task.Value.TrySetResult(EndpointDiscoveryResult.DISCOVERY_RESULT_INVALID))
                        {
                            Logger.Info($"search Task ({task.Key}) done");
                        }
                    }
                    searchTaskSourceDic.Clear();

                    serviceSessionDic.Clear();
                }
            }
            disposed = true;
        }

        /*
         * External APIs
         */
        public void ClientInitialize()
        {
            Logger.Info($"ClientInitialize()");
            // The error code is only logged, not returned to the caller.
            var ret = Interop3.SmartthingsClient.Initialize();
            if (ret != Error.None)
            {
                Logger.Error($"ClientInitialize failed");
            }
            Logger.Info($"ClientInitialize() end");
        }

        /*
        * External APIs
        */
        public void ClientFinalize()
        {
            Logger.Info($"ClientFinalize()");
            // As with ClientInitialize, a failure is only logged.
            var ret = Interop3.SmartthingsClient.Finalize();
            if (ret != Error.None)
            {
                Logger.Error($"ClientFinalize failed");
            }
            Logger.Info($"ClientFinalize() end");
        }

        internal void ClientCreate(string clientName)
        {
            Logger.Info($"ClientCreate(): {clientName}");
            // The returned handle is stored even when it is IntPtr.Zero, so later client calls
            // then pass a zero handle.
            client = Interop3.SmartthingsClient.Create(SmartthingsUtilAPI.StringSet(clientName));
            if (client == IntPtr.Zero)
            {
                Logger.Error($"ClientCreate() failed");
            }
            Logger.Info($"ClientCreate(): {clientName} done");
        }

        internal void ClientDestroy()
        {
            // The client field keeps its old value after Destroy returns.
            var ret = Interop3.SmartthingsClient.Destroy(client);
            if (ret != Error.None)
            {
                Logger.Error($"ClientDestroy failed");
            }
        }

        /*
        * External APIs
        */
        internal void ClientStartPassiveSearch(string serviceName)
        {
            // Each endpoint found arrives through DeviceCb; userData is IntPtr.Zero because the
            // handlers reach their state through this instance's fields.
            var ret = Interop3.SmartthingsClient.StartPassiveSearch(client, SmartthingsUtilAPI.StringSet(serviceName), RefClientDeviceDiscoveredCb, IntPtr.Zero);
            Logger.Info($"ClientStartPassiveSearch({serviceName}), ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error($"ClientStartPassiveSearch failed");
            }
        }

        /*
        * External APIs
        */
        internal void ClientStopPassiveSearch(string serviceName)
        {
            var ret = Interop3.SmartthingsClient.StopPassiveSearch(client, SmartthingsUtilAPI.StringSet(serviceName));
            Logger.Info($"ClientStopPassiveSearch({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error($"ClientStopPassiveSearch failed");
            }
        }

        /*
        * External APIs
        */
        internal void ClientStartActiveSearch(string serviceName, uint timeout)
        {
            // The timeout is passed to native code unchanged; results arrive per endpoint through
            // DeviceCb, and no task waits on them.
            var ret = Interop3.SmartthingsClient.StartActiveSearch(client, SmartthingsUtilAPI.StringSet(serviceName), RefClientDeviceDiscoveredCb, timeout, IntPtr.Zero);
            Logger.Info($"ClientStartActiveSearch({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error($"ClientStartActiveSearch failed");
            }
        }

        /*
        * External APIs
        */
        internal void ClientStopActiveSearch(string serviceName)
        {
            var ret = Interop3.SmartthingsClient.StopActiveSearch(client, SmartthingsUtilAPI.StringSet(serviceName));
            Logger.Info($"ClientStopActiveSearch({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error($"ClientStopActiveSearch failed");
            }
        }

        /*
         * External APIs
         */
        internal async Task<EndpointDiscoveryResult> ClientStartActiveSearchAllAsync(string serviceName, uint timeout)
        {
            Logger.Info($"({serviceName}) timeout:{timeout}");
            TaskCompletionSource<EndpointDiscoveryResult> taskSource = new TaskCompletionSource<EndpointDiscoveryResult>();
            var actionResult = EndpointDiscoveryResult.DISCOVERY_RESULT_NOT_DISCOVERED;

            // TryAdd fails while a search for the same name is pending. For example, two
            // back-to-back calls for one name: the second returns DISCOVERY_RESULT_NOT_DISCOVERED
            // at once without a native call, while the first keeps waiting.
            if (!searchTaskSourceDic.TryAdd(serviceName, taskSource))
            {
                Logger.Error($"{serviceName} request already exist!. skip current request");

                return actionResult;
            }

            // The discovered list arrives in DeviceListCb, which completes taskSource with the
            // native result.
            var ret = Interop3.SmartthingsClient.StartActiveSearchAll(client, SmartthingsUtilAPI.StringSet(serviceName), RefClientDeviceListDiscoveredCb, timeout, IntPtr.Zero);
            Logger.Info($"ClientStartActiveSearchAll({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error($"ClientStartActiveSearchAll failed");
                // On a native failure the entry is removed from searchTaskSourceDic so later
                // searches for this service name are not refused.
                searchTaskSourceDic.TryRemove(serviceName, out _);
                return EndpointDiscoveryResult.DISCOVERY_RESULT_INVALID;
            }

            // There is no managed timeout here; the wait ends only when DeviceListCb or Dispose
            // sets the result.
            actionResult = await taskSource.Task;

            // After Dispose has cleared the map this TryRemove fails, but the result set by
            // Dispose is still returned.
            if (searchTaskSourceDic.TryRemove(serviceName, out var removedItem))
            {
                Logger.Info($"ClientStartActiveSearchAllAsync Task({serviceName}) done. and task removed");
            }

            return actionResult;
        }

        /*
        * External APIs
        */
        internal void SetDeviceListDiscoveredCallback(string serviceName)
        {
            Logger.Info($"SetDeviceListDiscoveredCallback({serviceName})");
            // Registers the list callback without starting a search, so lists arriving this way
            // reach DiscoveryResultHandler without completing any task; PluginLoadedCb calls this
            // for the ServiceNames.SmartThings plugin.
            var ret = Interop3.SmartthingsClient.SetDeviceListDiscoveredCallback(client, SmartthingsUtilAPI.StringSet(serviceName), RefClientDeviceListDiscoveredCb, IntPtr.Zero);
            Logger.Info($"SetDeviceListDiscoveredCallback({serviceName}), ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error($"SetDeviceListDiscoveredCallback failed");
            }
        }

        /*
        * External APIs
        */
        internal void ClientAddDevice(string serviceName, Endpoint endpoint)
        {
            // A session exists only after ClientSubscribeService succeeded for this name, which
            // PluginLoadedCb does once the same-named plugin loads.
            if(!serviceSessionDic.ContainsKey(serviceName))
            {
                Logger.Error($"service:" + serviceName + " not found");
                return;
            }

            // Passes the endpoint's native handle together with the stored session of that
            // service.
            var ret = Interop3.SmartthingsClient.AddDevice(client, serviceSessionDic[serviceName], endpoint.GetHandle());
            Logger.Info($"ClientAddDevice({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error($"ClientAddDevice failed");
            }
        }

        /*
        * External APIs
        */
        internal void ClientSubscribeService(string serviceName)
        {
            // Holding the lock keeps the ContainsKey check and the later TryAdd together, so two
            // subscribers for one name cannot both open a session.
            lock(lockObject)
            {
                if (serviceSessionDic.ContainsKey(serviceName))
                {
                    Logger.Error(serviceName + " already have service session");
                    return;
                }

                // Returns a session handle, or IntPtr.Zero on failure; notifications on that
                // session go to ServiceNotificationCb.
                IntPtr serviceSession = Interop3.SmartthingsClient.SubscribeService(client, SmartthingsUtilAPI.StringSet(serviceName), RefClientServiceNotificationCb, IntPtr.Zero);
                Logger.Info("ClientSubscribeService service name : (" + serviceName + "), session : " + string.Format("0x{0:x8}", serviceSession) + " ");
                if (IntPtr.Zero == serviceSession)
                {
                    Logger.Error("ClientSubscribeService failed : " + serviceName);
                    return;
                }

                if(serviceSessionDic.TryAdd(serviceName, serviceSession) == false)
                {
                    Logger.Error("failed to add serviceSession for " + serviceName);
                    return;
                }

                Logger.Info("ClientSubscribeService end");
            }
        }

        /*
        * capi callback func
        * not in lock
        */
        private void DeviceCb(IntPtr client, string_t serviceName, EndpointDiscoveryResult result, IntPtr endpoint, IntPtr userData)
        {
            // Forwards only; unlike DeviceListCb it touches no task map.
            Logger.Error($"DeviceCb:{serviceName.str}, result:{result}");
            DiscoveryResultHandler.OnDiscovered(result, serviceName.str, endpoint);
        }
        /*
         * capi callback func
         * not in lock
         */
        private void DeviceListCb(IntPtr client, string_t serviceName, EndpointDiscoveryResult result, IntPtr endpointList, IntPtr user_data)
        {
            Logger.Error($"DeviceListCb:{serviceName.str}, result:{result}");
            // Forwarding comes before task completion, so the handler has seen the list by the
            // time the awaiting search resumes.
            DiscoveryResultHandler.OnDiscovered(result, serviceName.str, endpointList);

            // No entry exists for lists delivered through SetDeviceListDiscoveredCallback without
            // a pending search; then nothing more happens. A second callback for one pending
            // search fails TrySetResult and is logged.
            if (searchTaskSourceDic.TryGetValue(serviceName.str, out var taskSource))
            {
                if (taskSource.TrySetResult(result) == false)
                {
                    Logger.Error("TrySetResult failed for service:" + serviceName.str);
                }
            }
        }
        /*
         * capi callback func
         * not in lock
         */
        private void ServiceNotificationCb(string_t serviceName, IntPtr serviceSessionH, IntPtr propertyListH, IntPtr transaction, Error error, IntPtr userData)
        {
            Logger.Error("ServiceNotificationCb:" + serviceName.str);

            // A notification without a property list is dropped and reaches neither the
            // notification handler nor the transaction handler.
            if (propertyListH == IntPtr.Zero)
            {
                Logger.Info($"property list is IntPtr.Zero");
                return;
            }

            // The list is converted once and the same object goes both to the notification handler
            // and to transactionHandler.SetResult with this notification's transaction handle; the
            // error argument is only logged.
            var propertyList = DataConverter.ConvertPropertyList(propertyListH);
            var propertyName = propertyList.GetName();
            Logger.Error($"ServiceNotificationCb:{serviceName.str}, property name :{propertyName}, transaction:{transaction}, error: {error}");

            ServiceNotificationArgs argument = new ServiceNotificationArgs();
            argument.ServiceName = serviceName.str;
            argument.PropertyList = propertyList;
            ServiceNotificationHandler.OnServiceNotificationEvent(argument);

            transactionHandler.SetResult(transaction, propertyList);
        }

        /*
         * capi callback func
         * not in lock
         */
        private void RequestResultCb(IntPtr client, IntPtr serviceSessionH, IntPtr propertyListH, IntPtr transaction, Error error, IntPtr userData)
        {
            Logger.Info($"RequestResultCb");

            // Error is checked before the list, so on a native error the list is never converted
            // and the waiting request gets HandleErrorResult.
            if (error != Error.None)
            {
                Logger.Info($"Error occurred. capi Error: {error}");
                transactionHandler.HandleErrorResult(transaction);
                return;
            }

            if(propertyListH == IntPtr.Zero)
            {
                Logger.Info($"property list is IntPtr.Zero");
                transactionHandler.HandleErrorResult(transaction);
                return;
            }

            // A successful result is converted and handed to the transaction's waiter through
            // SetResult.
            var propertyList = DataConverter.ConvertPropertyList(propertyListH);
            transactionHandler.SetResult(transaction, propertyList);
        }

        /*
         * capi callback func
         * not in lock
         */
        private void DestroyedCb(IntPtr client, IntPtr userData)
        {
            // Only logs.
            Logger.Info("DestroyedCb");
        }

        internal async Task<PluginLoadResult> PluginLoadAsync(string pluginName)
        {
            TaskCompletionSource<PluginLoadResult> taskSource = new TaskCompletionSource<PluginLoadResult>();

            // Refuses a second load of a name already pending and reports
            // LOAD_RESULT_LOADING_FAILED without calling native code.
            if (pluginTaskSourceDic.TryAdd(pluginName, taskSource) == false)
            {
                Logger.Error("TryAdd failed for " + pluginName);
                return PluginLoadResult.LOAD_RESULT_LOADING_FAILED;
            }

           // On success, PluginLoadedCb receives the outcome under the same plugin name.
           var ret = Interop3.SmartthingsPlugin.Load(SmartthingsUtilAPI.StringSet(pluginName), RefPluginLoadedCb, IntPtr.Zero);
            Logger.Error($"PluginLoadAsync({pluginName}), ret:{ret}");
            if (ret != Error.None)
            {
                // The entry is removed on a native failure so a later load of this name is not
                // refused.
                pluginTaskSourceDic.TryRemove(pluginName, out _);
                return PluginLoadResult.LOAD_RESULT_LOADING_FAILED;
            }
            // Once Load succeeds, completion depends on PluginLoadedCb or on Dispose, which sets
            // LOAD_RESULT_LOADING_FAILED.
            PluginLoadResult loadResult = await taskSource.Task;

            // The entry is normally still present here; it is missing after Dispose has cleared
            // the map, giving LOAD_RESULT_LOADING_FAILED.
            if (pluginTaskSourceDic.TryRemove(pluginName, out var removedItem) == false)
            {
                Logger.Error("TryRemove failed for " + pluginName);
                return PluginLoadResult.LOAD_RESULT_LOADING_FAILED;
            }
            return loadResult;
        }

        internal void PluginUnload(string pluginName)
        {
            // The service session stays in serviceSessionDic after unload, so a later reload makes
            // ClientSubscribeService return early and keep the existing entry.
            var ret = Interop3.SmartthingsPlugin.Unload(SmartthingsUtilAPI.StringSet(pluginName));
            Logger.Error($"PluginUnload({pluginName}), ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error($"PluginUnload failed");
            }
        }

        /*
        * External APIs
        */
        public void PluginUnloadAll()
        {
            // Result is only logged.
            var ret = Interop3.SmartthingsPlugin.UnloadAll();
            Logger.Error("DbfPluginUnloadAll() ret " + ret.ToString());
            if (ret != Error.None)
            {
                Logger.Error($"PluginUnloadAll failed");
            }
        }

        /*
        * Callback
        */
        private void PluginLoadedCb(string_t pluginName, PluginLoadResult result, IntPtr userData)
        {
            Logger.Error($"PluginLoadedCb plugin_name : {pluginName.str}, result: {result}");
            try
            {
                // The plugin name is used as the service name: the session is subscribed, and for
                // ServiceNames.SmartThings the list callback is registered, before the task
                // completes, so PluginLoadAsync's caller finds the session already in place. This
                // happens whatever the result value is.
                if (pluginTaskSourceDic.ContainsKey(pluginName.str))
                {
                    ClientSubscribeService(pluginName.str);
                    if (pluginName.str == ServiceNames.SmartThings)
                    {
                        SetDeviceListDiscoveredCallback(pluginName.str);
                    }

                    var taskSource = pluginTaskSourceDic[pluginName.str];
                    if (taskSource.TrySetResult(result) == false)
                    {
                        Logger.Error("TrySetResult failed for plugin:" + pluginName.str);
                        return;
                    }
                }
                else
                {
                    Logger.Error("pluginTaskSourceDic does NOT contain: " + pluginName.str);
                }
            }
            catch (Exception error)
            {
                Logger.Error(error.Message ?? "");
            }

        }

        /// <summary>
        /// Builds a fresh list with Result set to false; ClientRequestServiceAsync returns one for
        /// each local failure, so callers check Result instead of getting null.
        /// </summary>
        private PropertyList GetErrorPropertyList()
        {
            var propertyList = new PropertyList();
            propertyList.PushProperty(PropertyKey.Result, false);

            return propertyList;
        }

        internal async Task<PropertyList> ClientRequestServiceAsync(string serviceName, PropertyList propertyList, uint timeout)
        {
            // The service must have been subscribed first; otherwise the request fails locally
            // without a native call.
            if(serviceSessionDic.ContainsKey(serviceName) == false)
            {
                Logger.Error($"ServiceName({serviceName}) not found");
                return GetErrorPropertyList();
            }
            var propertyListName = propertyList.GetName();
            var propertyListH = propertyList.GetPropertyListHandle();
            // A list without a native handle cannot be sent, so it is rejected before
            // RequestService.
            if( propertyListH == IntPtr.Zero)
            {
                Logger.Error("propertyList is invalid");
                return GetErrorPropertyList();
            }

            IntPtr transaction = IntPtr.Zero;
            IntPtr serviceSession = serviceSessionDic[serviceName];

            // Native code fills transaction through the ref parameter; that handle later
            // identifies this request in RequestResultCb or ServiceNotificationCb.
            var ret = Interop3.SmartthingsClient.RequestService(client, serviceSession, propertyListH, RefClientRequestResultCb, timeout, ref transaction, IntPtr.Zero);
            Logger.Info($"ClientRequestService() ret: {ret} for {propertyListName}, transaction: {transaction}, service_session: {string.Format("0x{0:x8}", serviceSession)}");
            if (ret != Error.None)
            {
                Logger.Error($"ClientRequestService failed");
                return GetErrorPropertyList();
            }

            // RunTask waits on the transaction until SetResult or HandleErrorResult is called for
            // it; the list name is passed along with it.
            PropertyList taskResult = await transactionHandler.RunTask(transaction, propertyListName);
            return taskResult;
        }

        internal void ClientCancelTransaction()
        {
            var transaction = IntPtr.Zero;
            var ret = Interop3.SmartthingsClient.CancelTransaction(client, transaction, IntPtr.Zero);
            if (ret != Error.None)
            {
                Logger.Error($"ClientCancelTransaction failed");
            }
        }
    }
}
