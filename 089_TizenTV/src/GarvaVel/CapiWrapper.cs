/*
 * Wraps the native SmartThings client, service and plugin calls behind one lazily created shared
 * instance, and turns their callback-based completion into awaitable tasks. Search-all and plugin
 * loads park a TaskCompletionSource keyed by service or plugin name. The matching native callback
 * (DeviceListCb or PluginLoadedCb) completes it, and the awaiting method then removes the entry.
 * Service requests hand the native transaction handle to TransactionHandler, and RequestResultCb
 * or ServiceNotificationCb later report to it under that same handle. ClientCreate must set the
 * client handle, and a service must be subscribed, before the calls that use them. Dispose fails
 * every pending search and plugin task so that their awaiters resume.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using static Tizen.TV.GarvaVel.Interop3;

namespace Tizen.TV.GarvaVel
{
    // Please refer platform CAPI document
    // tizen-headed / capi-smartthings / plugin / smartthings-plugin.h
    // tizen-headed / capi-smartthings / client / smartthings-client.h
    // tizen-headed / capi-smartthings / service / smartthings-service-session.h
    // tizen-headed / capi-smartthings / service / smartthings-service-remote.h

    internal class CapiWrapper : IDisposable
    {
        /// <summary>
        /// Taken by Dispose and ClientSubscribeService, so that the subscribe check-then-add and
        /// the final clearing of the dictionaries do not interleave.
        /// </summary>
        private object lockObject = new object();
        /// <summary>
        /// Native client handle from ClientCreate, passed to every SmartthingsClient call; it stays
        /// IntPtr.Zero until ClientCreate succeeds.
        /// </summary>
        IntPtr client = IntPtr.Zero;
        IntPtr endpoint = IntPtr.Zero;

        /// <summary>
        /// Pending ClientStartActiveSearchAllAsync calls keyed by service name, so only one
        /// search-all per name is outstanding; DeviceListCb completes the entry and the awaiting
        /// method removes it.
        /// </summary>
        private ConcurrentDictionary<string, TaskCompletionSource<EndpointDiscoveryResult>> searchTaskSourceDic;
        /// <summary>
        /// Pending PluginLoadAsync calls keyed by plugin name; PluginLoadedCb completes an entry
        /// only if its name is present here.
        /// </summary>
        private ConcurrentDictionary<string, TaskCompletionSource<PluginLoadResult>> pluginTaskSourceDic;
        /// <summary>
        /// Service name to native session handle from SubscribeService; ClientAddDevice and
        /// ClientRequestServiceAsync refuse names missing from here.
        /// </summary>
        private Dictionary<string, IntPtr> serviceSessionDic;
        /// <summary>
        /// Links native transaction handles to awaiting ClientRequestServiceAsync calls; the result
        /// callbacks report into it.
        /// </summary>
        private TransactionHandler transactionHandler;

        /// <summary>
        /// These delegates are kept in fields because native code holds their function pointers,
        /// and a delegate created inline at the call could be garbage-collected while native code
        /// still calls it.
        /// </summary>
        internal ClientDeviceDiscoveredCb RefClientDeviceDiscoveredCb;
        internal ClientDeviceListDiscoveredCb RefClientDeviceListDiscoveredCb;
        internal ClientServiceNotificationCb RefClientServiceNotificationCb;
        internal ClientRequestResultCb RefClientRequestResultCb;
        internal ClientDestroyedCb RefClientDestroyedCb;
        internal PluginLoadedCbDelegate RefPluginLoadedCb;

        private static Lazy<CapiWrapper> instance = new Lazy<CapiWrapper>(() => new CapiWrapper());

        /// <summary>
        /// After Dispose, the next access replaces the Lazy, so callers get a fresh wrapper with
        /// empty dictionaries and a zero client handle rather than the disposed one.
        /// </summary>
        internal static CapiWrapper Instance
        {
            get
            {
                if(instance.Value.disposed)
                {
                    instance = new Lazy<CapiWrapper>(() => new CapiWrapper());
                }
                return instance.Value;
            }
        }

        /// <summary>
        /// Each callback delegate is created once here and reused for every native registration.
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
        /// Dispose(false) only sets the disposed flag and logs; the dictionaries and
        /// transactionHandler are left alone on the finalizer thread.
        /// </summary>
        ~CapiWrapper()
        {
            Dispose(false);
        }

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs its body once, because later calls see disposed and return at once. Pending tasks
        /// are completed before the dictionaries are cleared so that awaiters are not left waiting
        /// forever.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            // Set before cleanup, so the callbacks and ClientRequestServiceAsync, which check it,
            // stop doing work from this point.
            disposed = true;
            if (disposing)
            {
                lock (lockObject)
                {
                    transactionHandler.Dispose();
                    
                    foreach (var kvp in pluginTaskSourceDic)
                    {
                        // TrySetResult returns false for a task that a callback already completed,
                        // so only tasks completed here are logged.
                        if (kvp.Value.TrySetResult(PluginLoadResult.LOAD_RESULT_LOADING_FAILED))
                        {
                            Logger.Info("plugin Task (" + kvp.Key + ") done");
                        }
                    }
                    pluginTaskSourceDic.Clear();

                    foreach (var kvp in searchTaskSourceDic)
                    {
                        if (kvp.Value.TrySetResult(EndpointDiscoveryResult.DISCOVERY_RESULT_INVALID))
                        {
                            Logger.Info("search Task (" + kvp.Key + ") done");
                        }
                    }
                    searchTaskSourceDic.Clear();

                    // Session handles are dropped from the dictionary here; no native unsubscribe
                    // is issued.
                    serviceSessionDic.Clear();
                }
            }
            Logger.Info("Disposed");
        }

        /// capi-smartthings

        public void ClientInitialize()
        {
            Logger.Info("ClientInitialize()");
            // A failure is only logged, and the caller is not told.
            if (SmartthingsClient.Initialize() != Error.None)
            {
                Logger.Error("ClientInitialize failed");
            }
            Logger.Info("ClientInitialize() end");
        }

        public void ClientFinalize()
        {
            Logger.Info("ClientFinalize()");
            if (SmartthingsClient.Finalize() != Error.None)
            {
                Logger.Error("ClientFinalize failed");
            }
            Logger.Info("ClientFinalize() end");
        }

        internal void ClientCreate(string clientName)
        {
            Logger.Info("ClientCreate(): " + clientName);
            // The name is converted with StringSet; on failure client becomes IntPtr.Zero,
            // replacing any earlier handle.
            client = SmartthingsClient.Create(SmartthingsUtilAPI.StringSet(clientName));
            if (client == IntPtr.Zero)
            {
                Logger.Error("ClientCreate() failed");
            }
            Logger.Info("ClientCreate(): " + clientName + " done");
        }

        internal void ClientDestroy()
        {
            // Errors are only logged.
            if (SmartthingsClient.Destroy(client) != Error.None)
            {
                Logger.Error("ClientDestroy failed");
            }
        }

        internal void ClientStartPassiveSearch(string serviceName)
        {
            // Each discovered endpoint goes to DeviceCb, which only forwards it to
            // DiscoveryResultHandler; no task tracks a passive search.
            Error ret = SmartthingsClient.StartPassiveSearch(client, SmartthingsUtilAPI.StringSet(serviceName),
                RefClientDeviceDiscoveredCb, IntPtr.Zero);
            Logger.Info($"ClientStartPassiveSearch({serviceName}), ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error("ClientStartPassiveSearch failed");
            }
        }

        internal void ClientStopPassiveSearch(string serviceName)
        {
            Error ret = SmartthingsClient.StopPassiveSearch(client, SmartthingsUtilAPI.StringSet(serviceName));
            Logger.Info($"ClientStopPassiveSearch({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error("ClientStopPassiveSearch failed");
            }
        }

        internal void ClientStartActiveSearch(string serviceName, uint timeout)
        {
            // timeout goes straight to the native call. Results arrive through DeviceCb as in
            // passive search, so completion is not awaited.
            Error ret = SmartthingsClient.StartActiveSearch(client, SmartthingsUtilAPI.StringSet(serviceName),
                RefClientDeviceDiscoveredCb, timeout, IntPtr.Zero);
            Logger.Info($"ClientStartActiveSearch({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error("ClientStartActiveSearch failed");
            }
        }

        internal void ClientStopActiveSearch(string serviceName)
        {
            Error ret = SmartthingsClient.StopActiveSearch(client, SmartthingsUtilAPI.StringSet(serviceName));
            Logger.Info($"ClientStopActiveSearch({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error("ClientStopActiveSearch failed");
            }
        }

        /// <summary>
        /// Returns NOT_DISCOVERED when a search for the same name is still pending, INVALID when
        /// the native start fails, and otherwise whatever DeviceListCb reports, or INVALID if
        /// Dispose runs first.
        /// </summary>
        internal async Task<EndpointDiscoveryResult> ClientStartActiveSearchAllAsync(string serviceName, uint timeout)
        {
            Logger.Info($"({serviceName}) timeout:{timeout}");

            TaskCompletionSource<EndpointDiscoveryResult> task = new TaskCompletionSource<EndpointDiscoveryResult>();
            EndpointDiscoveryResult discoveryResult = EndpointDiscoveryResult.DISCOVERY_RESULT_NOT_DISCOVERED;
            // TryAdd reserves the name atomically: if two calls race on "ServiceX", only one
            // starts a native search and the other returns NOT_DISCOVERED.
            if (!searchTaskSourceDic.TryAdd(serviceName, task))
            {
                Logger.Error($"{serviceName} request already exist!. skip current request");
                return discoveryResult;
            }

            Error ret = SmartthingsClient.StartActiveSearchAll(client, SmartthingsUtilAPI.StringSet(serviceName),
                RefClientDeviceListDiscoveredCb, timeout, IntPtr.Zero);
            Logger.Info($"ClientStartActiveSearchAll({serviceName}) ret:{ret}");
            // On failure the TaskCompletionSource is removed from searchTaskSourceDic, so a later
            // ClientStartActiveSearchAllAsync call for this service name can start a new search.
            if (ret != Error.None)
            {
                Logger.Error("ClientStartActiveSearchAll failed");
                TaskCompletionSource<EndpointDiscoveryResult> failed;
                searchTaskSourceDic.TryRemove(serviceName, out failed);
                return EndpointDiscoveryResult.DISCOVERY_RESULT_INVALID;
            }

            // The callback may run on a native thread; the entry is removed only after the await,
            // so DeviceListCb can still find it.
            discoveryResult = await task.Task;
            TaskCompletionSource<EndpointDiscoveryResult> t;
            // TryRemove fails when Dispose has already cleared the dictionary; the result Dispose
            // set (INVALID) is still returned.
            if (!searchTaskSourceDic.TryRemove(serviceName, out t))
            {
                return discoveryResult;
            }

            Logger.Info("ClientStartActiveSearchAllAsync Task(" + serviceName + ") done. and task removed");

            return discoveryResult;
        }

        /// <summary>
        /// Registers DeviceListCb for this service without starting a search; such callbacks reach
        /// DiscoveryResultHandler and complete a task only if a search-all is pending for the same
        /// name.
        /// </summary>
        internal void SetDeviceListDiscoveredCallback(string serviceName)
        {
            Logger.Info("SetDeviceListDiscoveredCallback(" + serviceName + ")");
            Error ret = SmartthingsClient.SetDeviceListDiscoveredCallback(client, SmartthingsUtilAPI.StringSet(serviceName),
                RefClientDeviceListDiscoveredCb, IntPtr.Zero);
            Logger.Info($"SetDeviceListDiscoveredCallback({serviceName}), ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error("SetDeviceListDiscoveredCallback failed");
            }
        }

        /// <summary>
        /// Needs the session created by ClientSubscribeService for this name; the endpoint's native
        /// handle is passed through as-is.
        /// </summary>
        internal void ClientAddDevice(string serviceName, Endpoint endpoint)
        {
            if (!serviceSessionDic.ContainsKey(serviceName))
            {
                Logger.Error("service:" + serviceName + " not found");
                return;
            }

            Error ret = SmartthingsClient.AddDevice(client, serviceSessionDic[serviceName], endpoint.GetHandle());
            Logger.Info($"ClientAddDevice({serviceName}) ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error("ClientAddDevice failed");
            }
        }

        /// capi-smartthings-service

        internal void ClientSubscribeService(string serviceName)
        {
            // The lock makes the duplicate check and TryAdd one step, so two subscribers for the
            // same name cannot both create native sessions.
            lock (lockObject)
            {
                if (serviceSessionDic.ContainsKey(serviceName))
                {
                    Logger.Error(serviceName + " already have service session");
                    return;
                }

                // Notifications for this session arrive in ServiceNotificationCb; a zero session
                // means failure, and nothing is stored.
                IntPtr serviceSession = SmartthingsClient.SubscribeService(client, SmartthingsUtilAPI.StringSet(serviceName),
                    RefClientServiceNotificationCb, IntPtr.Zero);

                Logger.Info("ClientSubscribeService service name : (" + serviceName + "), session : " +
                    $"0x{serviceSession:x8}" + " ");

                if (IntPtr.Zero == serviceSession)
                {
                    Logger.Error("ClientSubscribeService failed : " + serviceName);
                    return;
                }

                if (!serviceSessionDic.TryAdd(serviceName, serviceSession))
                {
                    Logger.Error("failed to add serviceSession for " + serviceName);
                    return;
                }

                Logger.Info("ClientSubscribeService end");
            }
        }

        /// <summary>
        /// Every early failure returns the Result=false list from GetErrorPropertyList instead of
        /// throwing, so callers inspect the returned list.
        /// </summary>
        internal async Task<PropertyList> ClientRequestServiceAsync(string serviceName, PropertyList propertyList, uint timeout)
        {
            if (disposed)
            {
                Logger.Error("already disposed, do not request");
                return GetErrorPropertyList();
            }

            // Requires ClientSubscribeService to have stored a session for serviceName, which
            // PluginLoadedCb does after a plugin load.
            if (!serviceSessionDic.ContainsKey(serviceName))
            {
                Logger.Error("ServiceName(" + serviceName + ") not found");
                return GetErrorPropertyList();
            }

            string propName = propertyList.GetName();
            IntPtr propertyListHandle = propertyList.GetPropertyListHandle();
            if (IntPtr.Zero == propertyListHandle)
            {
                Logger.Error("propertyList is invalid");
                return GetErrorPropertyList();
            }

            // Filled by RequestService through ref; this handle is the key that the result
            // callbacks later pass to transactionHandler.
            IntPtr transaction = IntPtr.Zero;
            IntPtr serviceSession = serviceSessionDic[serviceName];

            // Send propertylist
            // do not need to dispose handle because it's included before device delete
            Error ret = SmartthingsClient.RequestService(client, serviceSession, propertyListHandle,
                RefClientRequestResultCb, timeout, ref transaction, IntPtr.Zero);
            Logger.Info($"ClientRequestService() ret: {ret} for {propName}, transaction: {transaction}, service_session: {$"0x{serviceSession:x8}"}");

            if (ret != Error.None)
            {
                Logger.Error("ClientRequestService failed");
                return GetErrorPropertyList();
            }

            // transactionHandler yields the request's result. RequestResultCb and
            // ServiceNotificationCb report to it with SetResult, or RequestResultCb reports with
            // HandleErrorResult, using this same transaction handle.
            return await transactionHandler.RunTask(transaction, propName);
        }

        internal void ClientCancelTransaction()
        {
            IntPtr serviceSession = IntPtr.Zero;
            IntPtr transaction = IntPtr.Zero;

            if (SmartthingsClient.CancelTransaction(client, serviceSession, transaction) != Error.None)
            {
                Logger.Error("ClientCancelTransaction failed");
            }
        }

        // when called back
        private void DeviceCb(IntPtr client, string_t serviceName, EndpointDiscoveryResult result, IntPtr endpoint, IntPtr userData)
        {
            // Single-endpoint results from passive or active search are only forwarded; no pending
            // task is touched here.
            Logger.Error($"DeviceCb:{serviceName.str}, result:{result}");

            DiscoveryResultHandler.OnDiscovered(result, serviceName.str, endpoint);
        }

        /// <summary>
        /// Forwards the endpoint list first, then completes the pending search-all for this name,
        /// if one exists.
        /// </summary>
        private void DeviceListCb(IntPtr client, string_t serviceName, EndpointDiscoveryResult result, IntPtr endpointList, IntPtr user_data)
        {
            Logger.Error($"DeviceListCb:{serviceName.str}, result:{result}");
            DiscoveryResultHandler.OnDiscovered(result, serviceName.str, endpointList);

            TaskCompletionSource<EndpointDiscoveryResult> task;
            if (searchTaskSourceDic.TryGetValue(serviceName.str, out task))
            {
                // Fails if the task was already completed, for example by Dispose or by an earlier
                // list callback for the same search.
                if (!task.TrySetResult(result))
                {
                    Logger.Error("TrySetResult failed for service:" + serviceName.str);
                }
            }
        }

        /// <summary>
        /// Silently ignored after Dispose or when no property list is supplied; otherwise one
        /// converted list feeds both the notification event and transactionHandler.
        /// </summary>
        private void ServiceNotificationCb(string_t serviceName, IntPtr serviceSessionH, IntPtr propertyListH, IntPtr transaction, Error error, IntPtr userData)
        {
            Logger.Error("ServiceNotificationCb:" + serviceName.str);

            if (disposed)
            {
                Logger.Error("already disposed");
                return;
            }

            if (propertyListH == IntPtr.Zero)
            {
                Logger.Info("property list is IntPtr.Zero");
                return;
            }

            PropertyList propertyList = DataConverter.ConvertPropertyList(propertyListH);

            string propName = propertyList.GetName();

            Logger.Error($"ServiceNotificationCb:{serviceName.str}, property name :{propName}, transaction:{transaction}, error: {error}");

            ServiceNotificationHandler.OnServiceNotificationEvent(new ServiceNotificationArgs
            {
                ServiceName = serviceName.str,
                PropertyList = propertyList
            });

            // Passing the notification's transaction handle lets a notification also complete a
            // pending ClientRequestServiceAsync that waits on that handle.
            transactionHandler.SetResult(transaction, in propertyList);
        }

        /// <summary>
        /// A native error or a missing property list is reported as an error for the transaction;
        /// only a non-zero list with Error.None is converted and delivered as the result.
        /// </summary>
        private void RequestResultCb(IntPtr client, IntPtr serviceSessionH, IntPtr propertyListH, IntPtr transaction, Error error, IntPtr userData)
        {
            Logger.Info("RequestResultCb");

            if (disposed)
            {
                Logger.Error("already disposed");
                return;
            }

            if (error != Error.None)
            {
                Logger.Info($"Error occurred. capi Error: {error}");
                transactionHandler.HandleErrorResult(transaction);
                return;
            }

            if (propertyListH == IntPtr.Zero)
            {
                Logger.Info("property list is IntPtr.Zero");
                transactionHandler.HandleErrorResult(transaction);
                return;
            }

            PropertyList propertyList = DataConverter.ConvertPropertyList(propertyListH);

            transactionHandler.SetResult(transaction, in propertyList);
        }

        private void DestroyedCb(IntPtr client, IntPtr userData)
        {
            Logger.Info("DestroyedCb");
        }

        /// plugin-manager

        internal async Task<PluginLoadResult> PluginLoadAsync(string pluginName)
        {
            // A second concurrent load of the same plugin name returns LOADING_FAILED at once
            // without calling native Load.
            TaskCompletionSource<PluginLoadResult> task = new TaskCompletionSource<PluginLoadResult>();
            if (!pluginTaskSourceDic.TryAdd(pluginName, task))
            {
                Logger.Error("TryAdd failed for " + pluginName);
                return PluginLoadResult.LOAD_RESULT_LOADING_FAILED;
            }

            Error ret = SmartthingsPlugin.Load(SmartthingsUtilAPI.StringSet(pluginName), RefPluginLoadedCb, IntPtr.Zero);
            Logger.Error($"PluginLoadAsync({pluginName}), ret:{ret}");
            if (ret != Error.None)
            {
                TaskCompletionSource<PluginLoadResult> failed;
                pluginTaskSourceDic.TryRemove(pluginName, out failed);
                return PluginLoadResult.LOAD_RESULT_LOADING_FAILED;
            }

            // If SmartthingsPlugin.Load returns an error, the entry is removed and the call fails
            // at once. Otherwise this await completes through PluginLoadedCb or through Dispose,
            // which sets LOAD_RESULT_LOADING_FAILED.
            PluginLoadResult pluginloadresult = await task.Task;

            TaskCompletionSource<PluginLoadResult> t;
            // Fails when Dispose cleared the dictionary while this call awaited, and
            // LOADING_FAILED is returned in that case.
            if (!pluginTaskSourceDic.TryRemove(pluginName, out t))
            {
                Logger.Error("TryRemove failed for " + pluginName);
                return PluginLoadResult.LOAD_RESULT_LOADING_FAILED;
            }
            return pluginloadresult;
        }

        internal void PluginUnload(string pluginName)
        {
            // Errors are only logged.
            Error ret = SmartthingsPlugin.Unload(SmartthingsUtilAPI.StringSet(pluginName));
            Logger.Error($"PluginUnload({pluginName}), ret:{ret}");
            if (ret != Error.None)
            {
                Logger.Error("PluginUnload failed");
            }
        }

        public void PluginUnloadAll()
        {
            Error ret = SmartthingsPlugin.UnloadAll();
            Logger.Error("DbfPluginUnloadAll() ret " + ret);
            if (ret != Error.None)
            {
                Logger.Error("PluginUnloadAll failed");
            }
        }

        /// <summary>
        /// Acts only for plugin loads started by PluginLoadAsync. It subscribes to the service
        /// named after the plugin, whatever the load result. For the SmartThings plugin it also
        /// registers the device-list callback. Exceptions are caught so that none propagate back
        /// into the native caller.
        /// </summary>
        private void PluginLoadedCb(string_t pluginName, PluginLoadResult result, IntPtr userData)
        {
            Logger.Error($"PluginLoadedCb plugin_name : {pluginName.str}, result: {result}");
            try
            {
                if (pluginTaskSourceDic.ContainsKey(pluginName.str))
                {
                    ClientSubscribeService(pluginName.str);
                    if (pluginName.str == ServiceNames.SmartThings)
                    {
                        SetDeviceListDiscoveredCallback(pluginName.str);
                    }

                    // Completing only after subscribing means the awaiting PluginLoadAsync caller
                    // resumes with the session already in serviceSessionDic, so a following
                    // ClientRequestServiceAsync finds it.
                    if (!pluginTaskSourceDic[pluginName.str].TrySetResult(result))
                    {
                        Logger.Error("TrySetResult failed for plugin:" + pluginName.str);
                    }
                }
                else
                {
                    Logger.Error("pluginTaskSourceDic does NOT contain: " + pluginName.str);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// Builds the failure reply, a new list whose only property is Result set to false.
        /// </summary>
        private PropertyList GetErrorPropertyList()
        {
            PropertyList errorPropertyList = new PropertyList();
            errorPropertyList.PushProperty(PropertyKey.Result, false);

            return errorPropertyList;
        }

        /// <summary>
        /// Cdecl signatures matching the native callback types; each string_t argument is read
        /// through its str field in the handlers above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientDestroyedCb(IntPtr client, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientDeviceDiscoveredCb(IntPtr client, string_t serviceName, EndpointDiscoveryResult result, IntPtr endpointH, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientDeviceListDiscoveredCb(IntPtr client, string_t serviceName, EndpointDiscoveryResult result, IntPtr endpointListH, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientRequestResultCb(IntPtr client, IntPtr serviceSessionH, IntPtr propertyListH, IntPtr transaction, Error error, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientServiceNotificationCb(string_t serviceName, IntPtr serviceSessionH, IntPtr propertyListH, IntPtr transaction, Error error, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void PluginLoadedCbDelegate(string_t pluginName, PluginLoadResult result, IntPtr userData);
    }
}
