/*
 * Wraps a native discovery-and-session client behind one handle, `dbfClient`, and turns its C
 * callbacks into managed events. `DbfClientCreate` must run first, because every later call passes
 * that handle. Search methods register discovery callbacks; on a discovered device the callback
 * copies the endpoint, records it in `serviceManager`, drops any old session and reconnects, and
 * `_sessionCb` then stores the resulting session. `DbfClientAddDevice` and
 * `DbfClientRequestService` need a service session stored by `DbfClientSubscribeService`, while
 * `DbfClientGetProperty` and `DbfClientSetProperty` need a device session stored by `_sessionCb`.
 * Results come back through the property callbacks and are raised as `PropertyResultArgs` events.
 */
using System;
using System.Runtime.InteropServices;
using Log = Tizen.Log;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// Owns one native client handle and the `ServiceManager` that maps service names and device
    /// ids to endpoints and sessions; native callbacks reach the private handlers below through the
    /// delegate fields.
    /// </summary>
    internal class DbfClientImpl : IDisposable
    {
        /// <summary>
        /// Shared store for endpoints, service sessions and device sessions; it is filled by the
        /// discovery and session callbacks and read by every method that needs a session handle.
        /// </summary>
        ServiceManager serviceManager = new ServiceManager();
        bool disposed = false;

        /// <summary>
        /// Stays zero until `DbfClientCreate` succeeds and is reset to zero by `DbfClientDestroy`;
        /// every interop call in this class passes it unchanged.
        /// </summary>
        private IntPtr dbfClient = IntPtr.Zero;

        /// <summary>
        /// Binds each native callback delegate to its private handler before any native call can
        /// use it. Holding the delegates in fields keeps them reachable for as long as this object
        /// is, which a function pointer handed to native code requires.
        /// </summary>
        internal DbfClientImpl() : base()
        {
            RefDbfClientDeviceDiscoveredCb = _deviceCb;
            RefDbfClientDeviceListDiscoveredCb = _deviceListCb;
            RefDbfClientSessionStatusCb = _sessionCb;
            RefDbfClientSessionNotificationCb = _notificationCb;
            RefDbfClientServiceNotificationCb = _serviceNotificationCb;
            RefDbfClientGetPropertyResultCb = _getPropertyResultCb;
            RefDbfClientSetPropertyResultCb = _setPropertyResultCb;

            // `OnDeviceListReady` forwards `serviceManager`'s list-ready notifications to
            // `DeviceListEventHandler_`, so those reports reach listeners through this object.
            serviceManager.DeviceListReadyEventHandler += OnDeviceListReady;
            
        }

        /// <summary>
        /// Detaches from `serviceManager` before running the shared dispose path with `disposing`
        /// false.
        /// </summary>
        ~DbfClientImpl()
        {
            serviceManager.DeviceListReadyEventHandler -= OnDeviceListReady;
	    Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The `disposed` flag makes repeated calls return at once; apart from setting the flag,
        /// the method releases nothing itself.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
        }


        #region DBF Event Handler
        internal event EventHandler<DeviceArgs> DeviceEventHandler_;
        internal event EventHandler<DeviceListArgs> DeviceListEventHandler_;
        internal event EventHandler<NotificationArgs> NotificationEventHandler_;
        /// <summary>
        /// Each `add` registers the native session-notification callback on the current `dbfClient`
        /// and then stores the handler, so `DbfClientCreate` must already have succeeded. `remove`
        /// only drops the managed handler and leaves the native registration in place.
        /// </summary>
        internal event EventHandler<NotificationArgs> NotificationEventHandler
        {
            add
            {
                DbfError result = Interop.DigitalButlerClient.DbfClientSetNotificationCallback(dbfClient, RefDbfClientSessionNotificationCb, IntPtr.Zero);
                Log.Info(Definition.LogTag, "DbfClientSetNotificationCallback() ret " + result);
                NotificationEventHandler_ += value;
            }
            remove
            {
                NotificationEventHandler_ -= value;
            }
        }

        internal event EventHandler<PropertyResultArgs> SetPropertyResultEventHandler_;
        internal event EventHandler<PropertyResultArgs> GetPropertyResultEventHandler_;
        internal event EventHandler<ServiceNotificationArgs> ServiceNotificationEventHandler_;
        #endregion

        #region Interface for DBF Client
        /// <summary>
        /// Converts the name with `DbfStringSet` and creates the native client. A zero handle means
        /// failure: the method logs it and returns false, and `dbfClient` stays zero.
        /// </summary>
        internal bool DbfClientCreate(string client_name)
        {
            dbf_string_t appName = DigitalButlerUtilAPI.DbfStringSet(client_name);
            dbfClient = Interop.DigitalButlerClient.DbfClientCreate(appName);
            if (IntPtr.Zero == dbfClient)
            {
                Log.Error(Definition.LogTag, "DbfClientCreate() failed");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passive search reports each device one at a time through `_deviceCb`. Only
        /// `DBF_ERROR_NONE` counts as success; any other code is logged and gives false.
        /// </summary>
        internal bool DbfClientStartPassiveSearch(string serviceName)
        {
            DbfError result = Interop.DigitalButlerClient.DbfClientStartPassiveSearch(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName), RefDbfClientDeviceDiscoveredCb, IntPtr.Zero);
            Log.Info(Definition.LogTag, string.Format("DbfClientStartPassiveSearch({0}), ret:{1}", serviceName, result));

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops the passive search for the same service name; the return value follows the same
        /// rule as the start call.
        /// </summary>
        internal bool DbfClientStopPassiveSearch(string serviceName)
        {
            DbfError result = Interop.DigitalButlerClient.DbfClientStopPassiveSearch(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName));
            Log.Info(Definition.LogTag, string.Format("DbfClientStopPassiveSearch({0}) ret:{1}", serviceName, result));

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Active search reports single devices through `_deviceCb` like passive search, but also
        /// passes `timeout` to the native layer.
        /// </summary>
        internal bool DbfClientStartActiveSearch(string serviceName, uint timeout)
        {
            DbfError result = Interop.DigitalButlerClient.DbfClientStartActiveSearch(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName), RefDbfClientDeviceDiscoveredCb, timeout, IntPtr.Zero);
            Log.Info(Definition.LogTag, string.Format("DbfClientStartActiveSearch({0}) ret:{1}", serviceName, result));

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops an active search started for `serviceName`; anything other than `DBF_ERROR_NONE`
        /// gives false.
        /// </summary>
        internal bool DbfClientStopActiveSearch(string serviceName)
        {
            DbfError result = Interop.DigitalButlerClient.DbfClientStopActiveSearch(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName));
            Log.Info(Definition.LogTag, string.Format("DbfClientStopActiveSearch({0}) ret:{1}", serviceName, result));

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the single active search, results arrive as a whole endpoint list through
        /// `_deviceListCb`, which connects every member of that list.
        /// </summary>
        internal bool DbfClientStartActiveSearchAll(string serviceName, uint timeout)
        {
            DbfError result = Interop.DigitalButlerClient.DbfClientStartActiveSearchAll(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName), RefDbfClientDeviceListDiscoveredCb, timeout, IntPtr.Zero);
            Log.Info(Definition.LogTag, string.Format("DbfClientStartActiveSearchAll({0}) ret:{1}", serviceName, result));

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs the service session that `DbfClientSubscribeService` stored for this client and
        /// service. Without it the method returns false before making any native call.
        /// </summary>
        internal bool DbfClientAddDevice(string serviceName, DbfEndpoint endpoint)
        {
            IntPtr serviceSession = serviceManager.GetServiceSession(dbfClient, serviceName);
            if (IntPtr.Zero == serviceSession)
            {
                Log.Error(Definition.LogTag, "serviceSession not found");
                return false;
            }

            DbfError result = Interop.DigitalButlerClient.DbfClientAddDevice(dbfClient, serviceSession, endpoint.GetHandle());
            Log.Info(Definition.LogTag, string.Format("DbfClientAddDevice({0}) ret:{1}", serviceName, result));

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Connects with the caller's `user_data`. `_sessionCb` receives that value as its
        /// `endpointList` argument, so passing zero makes a successful connect raise a
        /// single-device event there.
        /// </summary>
        internal bool DbfClientConnect(IntPtr endpoint_h, DbfServiceRequestType type, uint timeout, IntPtr user_data)
        {
            DbfError result = Interop.DigitalButlerClient.DbfClientConnect(dbfClient, endpoint_h, type, RefDbfClientSessionStatusCb, timeout, user_data);
            Log.Info(Definition.LogTag, "DbfClientConnect() ret " + result);

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The returned service session is stored in `serviceManager` even when it is zero. The
        /// method returns true only for a non-zero handle.
        /// </summary>
        internal bool DbfClientSubscribeService(string serviceName)
        {
            IntPtr serviceSession = Interop.DigitalButlerClient.DbfClientSubscribeService(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName), RefDbfClientServiceNotificationCb, IntPtr.Zero);
            Log.Info(Definition.LogTag, "DbfClientSubscribeService(" + serviceName + ") ");
            serviceManager.SetServiceSession(dbfClient, serviceName, serviceSession);
            if (IntPtr.Zero != serviceSession)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disconnects with the caller's session handle; the session record in `serviceManager` is
        /// not touched here.
        /// </summary>
        internal bool DbfClientDisconnect(IntPtr session_h, DbfServiceRequestType type)
        {
            

            DbfError result = Interop.DigitalButlerClient.DbfClientDisconnect(dbfClient, session_h, type);
            Log.Info(Definition.LogTag, "DbfClientDisconnect() ret " + result);

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the property list handle first, then the device session recorded for
        /// `serviceName` and `deviceId`. A missing one returns false with no native call.
        /// </summary>
        internal bool DbfClientGetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, uint timeout)
        {
            IntPtr request_id = IntPtr.Zero;           
            IntPtr property_list_h = propertyList.GetPropertyListHandle();
            
            if (IntPtr.Zero == property_list_h)
            {
                Log.Error(Definition.LogTag, "property list handle is null");
                return false;
            }
            IntPtr sessionHandle = GetSessionHandle(serviceName, deviceId);
            if (IntPtr.Zero == sessionHandle)
            {
                Log.Error(Definition.LogTag, "session not found for service:" + serviceName + ", deviceId:" + deviceId);
                return false;
            }
            
            // The unmanaged ANSI copy of `deviceId` goes to the native call as user data. On
            // success, ownership passes to `_getPropertyResultCb`, which reads and frees it. On
            // failure no callback will consume it, so it is freed here. `request_id` is filled by
            // the call but not kept.
            IntPtr deviceIdPtr = Marshal.StringToHGlobalAnsi(deviceId);
            DbfError result = Interop.DigitalButlerClient.DbfClientGetProperty(dbfClient, sessionHandle, property_list_h, RefDbfClientGetPropertyResultCb, timeout, ref request_id, deviceIdPtr);
            Log.Info(Definition.LogTag, string.Format("ret: {0}, service:{1}, deviceId:{2}, propertyName:{3}, timeout:{4}", result, serviceName, deviceId, propertyList.GetName(), timeout));
            if (DbfError.DBF_ERROR_NONE != result)
            {
                Marshal.FreeHGlobal(deviceIdPtr);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Follows the same checks and user-data ownership as `DbfClientGetProperty`, except that
        /// the result comes back through `_setPropertyResultCb`.
        /// </summary>
        internal bool DbfClientSetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, uint timeout)
        {
            IntPtr request_id = IntPtr.Zero;
            IntPtr property_list_h = propertyList.GetPropertyListHandle();
            
            if (IntPtr.Zero == property_list_h)
            {
                Log.Error(Definition.LogTag, "property list handle is null");
                return false;
            }
            IntPtr sessionHandle = GetSessionHandle(serviceName, deviceId);
            if (IntPtr.Zero == sessionHandle)
            {
                Log.Error(Definition.LogTag, "session not found for service:" + serviceName + ", deviceId:" + deviceId);
                return false;
            }
            
            // Freed below only when the call fails; on success `_setPropertyResultCb` frees it
            // after reading the device id.
            IntPtr deviceIdPtr = Marshal.StringToHGlobalAnsi(deviceId);
            DbfError result = Interop.DigitalButlerClient.DbfClientSetProperty(dbfClient, sessionHandle, property_list_h, RefDbfClientSetPropertyResultCb, timeout, ref request_id, deviceIdPtr);
            Log.Info(Definition.LogTag, string.Format("ret: {0}, service:{1}, deviceId:{2}, propertyName:{3}, timeout:{4}", result, serviceName, deviceId, propertyList.GetName(), timeout));
            if (DbfError.DBF_ERROR_NONE != result)
            {
                Marshal.FreeHGlobal(deviceIdPtr);
                return false;
            }
            return true;

        }

        /// <summary>
        /// Sends the property list over the service session from `DbfClientSubscribeService`, not
        /// over a per-device session.
        /// </summary>
        internal bool DbfClientRequestService(string serviceName, DbfPropertyList propertyList)
        {
            IntPtr property_list_h = propertyList.GetPropertyListHandle();
            if (IntPtr.Zero == property_list_h)
            {
                Log.Error(Definition.LogTag, "property list handle is null");
                return false;
            }

            IntPtr serviceSession = serviceManager.GetServiceSession(dbfClient, serviceName);
            if (IntPtr.Zero == serviceSession)
            {
                Log.Error(Definition.LogTag, "serviceSession not found");
                return false;
            }
            DbfError result = Interop.DigitalButlerClient.DbfClientRequestService(dbfClient, serviceSession, property_list_h);
            Log.Info(Definition.LogTag, "DbfClientRequestService() ret " + result);

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The handle is cleared whatever the native result, so a failed destroy still leaves this
        /// object with no client handle, and later calls pass zero.
        /// </summary>
        internal bool DbfClientDestroy()
        {
            DbfError result = Interop.DigitalButlerClient.DbfClientDestroy(dbfClient);
            Log.Info(Definition.LogTag, "DbfClientDestroy() ret " + result);
            dbfClient = IntPtr.Zero;

            if (DbfError.DBF_ERROR_NONE != result)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles one newly discovered endpoint. It records the endpoint, closes any session
        /// already held for that service and device id, and reconnects with zero user data. That
        /// zero later tells `_sessionCb` to raise a single-device event. Failures of disconnect and
        /// connect are only logged.
        /// </summary>
        private void updateSingleEndpoint(IntPtr client, string serviceName, IntPtr ep)
        {
            string endpointId = ServiceManager.RetrieveDeviceIdFromEndpoint(ep);
            serviceManager.UpdateEndpoint(client, endpointId, serviceName, ep);

            // The lookup runs after `UpdateEndpoint`, and the stale session it finds is
            // disconnected before the new connect so that one device never holds two sessions from
            // this code.
            IntPtr oldSession = serviceManager.GetSession(serviceName, endpointId);
            if (IntPtr.Zero != oldSession)
            {
                DbfError result = Interop.DigitalButlerClient.DbfClientDisconnect(client, oldSession, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL);
                Log.Info(Definition.LogTag, string.Format("DbfClientDisconnect() result:{0} id:{1}", result, endpointId));
            }

            // The literal 5 is passed as the native connect timeout; the connect result is only
            // logged, and the session itself is reported later through `_sessionCb`.
            DbfError connectResult = Interop.DigitalButlerClient.DbfClientConnect(client, ep, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL, RefDbfClientSessionStatusCb, 5, IntPtr.Zero);
            Log.Info(Definition.LogTag, string.Format("DbfClientConnect() result:{0}, id:{1}", connectResult, endpointId));
        }

        /// <summary>
        /// Walks the native list with GetFirst and GetNext until a zero endpoint, and applies the
        /// same record, disconnect and reconnect steps to each member. An empty list does nothing.
        /// </summary>
        private void updateEndpointList(IntPtr client, string serviceName, IntPtr endpointList)
        {
            for (var ep = Interop.DigitalButlerEndpointList.DbfEndpointListGetFirst(endpointList); ep != IntPtr.Zero; ep = Interop.DigitalButlerEndpointList.DbfEndpointListGetNext(endpointList, ep))
            {
                string endpointId = ServiceManager.RetrieveDeviceIdFromEndpoint(ep);
                serviceManager.UpdateEndpoint(client, endpointId, serviceName, ep, endpointList);

                IntPtr oldSession = serviceManager.GetSession(serviceName, endpointId);
                if (IntPtr.Zero != oldSession)
                {
                    DbfError result = Interop.DigitalButlerClient.DbfClientDisconnect(client, oldSession, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL);
                    Log.Info(Definition.LogTag, string.Format("DbfClientDisconnect() result:{0} id:{1}", result, endpointId));
                }

                // Passing `endpointList` as user data marks this session as part of a list.
                // `_sessionCb` then records it without raising a per-device event.
                DbfError connectResult = Interop.DigitalButlerClient.DbfClientConnect(client, ep, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL, RefDbfClientSessionStatusCb, 5, endpointList);
                Log.Info(Definition.LogTag, string.Format("DbfClientConnect() result:{0}, id:{1}, endpointList:{2}", connectResult, endpointId, endpointList));
            }
        }

        #endregion

        #region DBF Delegates
        /// <summary>
        /// Native callback signatures use the Cdecl calling convention; the parameter order of each
        /// must match the native declaration exactly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientDeviceDiscoveredCb(IntPtr client, dbf_string_t service_name, DbfEndpointDiscoveryResult result, IntPtr endpoint_h, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientDeviceListDiscoveredCb(IntPtr client, dbf_string_t service_name, DbfEndpointDiscoveryResult result, IntPtr endpoint_list_h, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientGetPropertyResultCb(IntPtr client, IntPtr session_h, DbfError result, IntPtr property_list, IntPtr user_data);
        /// <summary>
        /// These two service-property result delegates have no backing field or handler in this
        /// class.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientGetServicePropertyResultCb(IntPtr client, dbf_string_t service_name, IntPtr property_list, DbfError result, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientServiceNotificationCb(dbf_string_t serviceName, IntPtr service_session_h, IntPtr property_list, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientSessionNotificationCb(IntPtr client, IntPtr session_h, IntPtr property_list, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientSessionStatusCb(IntPtr client, IntPtr session_h, IntPtr endpoint_h, DbfSessionStatus session_status, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientSetPropertyResultCb(IntPtr client, IntPtr session_h, DbfError result, IntPtr property_list, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfClientSetServicePropertyResultCb(IntPtr client, dbf_string_t service_name, IntPtr property_list, DbfError result, IntPtr user_data);

        /// <summary>
        /// The fields the constructor fills and the interop calls pass; clearing one while native
        /// code can still call it would leave a dangling function pointer.
        /// </summary>
        internal DbfClientDeviceDiscoveredCb RefDbfClientDeviceDiscoveredCb;
        internal DbfClientDeviceListDiscoveredCb RefDbfClientDeviceListDiscoveredCb;
        internal DbfClientSessionStatusCb RefDbfClientSessionStatusCb;
        internal DbfClientGetPropertyResultCb RefDbfClientGetPropertyResultCb;
        internal DbfClientSetPropertyResultCb RefDbfClientSetPropertyResultCb;
        internal DbfClientServiceNotificationCb RefDbfClientServiceNotificationCb;
        internal DbfClientSessionNotificationCb RefDbfClientSessionNotificationCb;
        #endregion

        /// <summary>
        /// Wraps a native property list handle in a `DbfPropertyList` together with its name, read
        /// as an ANSI string from the native getter.
        /// </summary>
        private DbfPropertyList _ConvertPropertyList(IntPtr property_list_h)
        {
            string name = Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(property_list_h));
            DbfPropertyList propertyList_ = new DbfPropertyList(name, property_list_h);

            return propertyList_;
        }

        /// <summary>
        /// Relays `serviceManager`'s list-ready event with the same `DeviceListArgs`, but with this
        /// object as sender.
        /// </summary>
        private void OnDeviceListReady(object sender, DeviceListArgs args)
        {
            Log.Info(Definition.LogTag, "OnDeviceListReady in ClientImpl");
            DeviceListEventHandler_?.Invoke(this, args);
        }

        private IntPtr GetSessionHandle(string serviceName, string deviceId)
        {
            return serviceManager.GetSession(serviceName, deviceId);
        }

        /// <summary>
        /// Builds the single-device event. The service name is always read from the endpoint, while
        /// the `DbfEndpoint` wrapper and device id are set only for a non-zero endpoint. With a
        /// zero endpoint the event carries no endpoint and the log shows an empty device id.
        /// </summary>
        private void InvokeSingleEndpoint(IntPtr endpoint, DbfEndpointDiscoveryResult result)
        {
            DeviceArgs args_ = new DeviceArgs();

            args_.Result = result;
            args_.ServiceName = ServiceManager.RetrieveServiceNameFromEndpoint(endpoint);

            string deviceId = string.Empty;
            if (IntPtr.Zero != endpoint)
            {
                args_.Endpoint = new DbfEndpoint(endpoint);
                deviceId = args_.Endpoint.GetDeviceId();
            }

            Log.Error(Definition.LogTag, string.Format("serviceName:{0}, deviceId:{1}, Result:{2}", args_.ServiceName, deviceId, args_.Result));

            DeviceEventHandler_?.Invoke(this, args_);
        }

        /// <summary>
        /// Wraps the native property list and raises `NotificationEventHandler_`; the session
        /// handle from the callback is not passed on.
        /// </summary>
        private void InvokeNotification(IntPtr propertyListPtr)
        {
            Log.Info(Definition.LogTag, "InvokeNotification");
            
            DbfPropertyList propertyList_ = _ConvertPropertyList(propertyListPtr);            
            NotificationArgs args_ = new NotificationArgs();
            args_.PropertyList = propertyList_;
            NotificationEventHandler_?.Invoke(this, args_);
        }

        /// <summary>
        /// Raises the service-level notification with the service name taken from the native string
        /// and the wrapped property list.
        /// </summary>
        private void InvokeServiceNotification(string serviceName, IntPtr property_list)
        {
            Log.Info(Definition.LogTag, "InvokeServiceNotification. serviceName:" + serviceName);

            DbfPropertyList propertyList_ = _ConvertPropertyList(property_list);
            
            ServiceNotificationArgs args_ = new ServiceNotificationArgs();
            args_.ServiceName = serviceName;
            args_.PropertyList = propertyList_;
            ServiceNotificationEventHandler_?.Invoke(this, args_);
        }

        /// <summary>
        /// `PropertyList` is filled only when `result` is `DBF_ERROR_NONE`; on any error, listeners
        /// receive only the result code and device id.
        /// </summary>
        private void InvokeSetPropertyResult(string deviceId, IntPtr property_list, DbfError result)
        {
            PropertyResultArgs args_ = new PropertyResultArgs();

            args_.Result = result;
            args_.DeviceId = deviceId;
            if (DbfError.DBF_ERROR_NONE == result)
            {
                args_.PropertyList = _ConvertPropertyList(property_list);
            }
            SetPropertyResultEventHandler_?.Invoke(this, args_);
        }

        /// <summary>
        /// Works the same way as `InvokeSetPropertyResult`, but raises
        /// `GetPropertyResultEventHandler_`.
        /// </summary>
        private void InvokeGetPropertyResult(string deviceId, IntPtr property_list, DbfError result)
        {
            PropertyResultArgs args_ = new PropertyResultArgs();

            args_.Result = result;
            args_.DeviceId = deviceId;
            if (DbfError.DBF_ERROR_NONE == result)
            {
                args_.PropertyList = _ConvertPropertyList(property_list);
            }
            GetPropertyResultEventHandler_?.Invoke(this, args_);
        }



        #region DBF Callbacks
        /// <summary>
        /// Any result other than DISCOVERED is forwarded at once with the callback's own endpoint,
        /// which may be zero. A DISCOVERED endpoint is copied first, and the copy is what
        /// `serviceManager` records and reconnects. If the copy fails, the discovery is dropped
        /// after logging.
        /// </summary>
        private void _deviceCb(IntPtr client, dbf_string_t serviceName, DbfEndpointDiscoveryResult result, IntPtr endpoint, IntPtr user_data)
        {
            Log.Error(Definition.LogTag, string.Format("_deviceCb:{0}, result:{1}", serviceName.str, result));

            if (DbfEndpointDiscoveryResult.DBF_ENDPOINT_DISCOVERY_RESULT_DISCOVERED != result)
            {
                InvokeSingleEndpoint(endpoint, result);
                return;
            }

            IntPtr newEndpointCopy = Interop.DigitalButlerEndpoint.DbfEndpointCopy(endpoint);
            if (IntPtr.Zero == newEndpointCopy)
            {
                Log.Error(Definition.LogTag, "DbfEndpointCopy() failed");
                return;
            }

            updateSingleEndpoint(client, serviceName.str, newEndpointCopy);
        }

        /// <summary>
        /// Non-DISCOVERED results raise a list event carrying only the result and service name. A
        /// DISCOVERED list is copied first, and each entry of the copy is connected; if the copy
        /// fails, the method returns after logging.
        /// </summary>
        private void _deviceListCb(IntPtr client, dbf_string_t serviceName, DbfEndpointDiscoveryResult result, IntPtr endpointList, IntPtr user_data)
        {
             Log.Error(Definition.LogTag, string.Format("_deviceListCb:{0}, result:{1}", serviceName.str, result));

            if (DbfEndpointDiscoveryResult.DBF_ENDPOINT_DISCOVERY_RESULT_DISCOVERED != result)
            {
                DeviceListArgs args_ = new DeviceListArgs();
                args_.Result = result;
                args_.ServiceName = serviceName.str;
                DeviceListEventHandler_?.Invoke(this, args_);        
                return;
            }

            IntPtr endpointListCopy = Interop.DigitalButlerEndpointList.DbfEndpointListCopy(endpointList);
            if (IntPtr.Zero == endpointListCopy)
            {
                Log.Error(Definition.LogTag, "DbfEndpointListCopy() failed");
                return;
            }

            updateEndpointList(client, serviceName.str, endpointListCopy);
        }

        /// <summary>
        /// The last parameter is the user data given to connect: zero for single endpoints, the
        /// copied list for list searches. Every status is recorded in `serviceManager` first. The
        /// method continues only for CONNECTED, and raises a DISCOVERED device event only for
        /// single-endpoint connections.
        /// </summary>
        private void _sessionCb(IntPtr client, IntPtr session, IntPtr endpoint, DbfSessionStatus sessionStatus, IntPtr endpointList)
        {
            Log.Error(Definition.LogTag, string.Format("_sessionCb called. status:{0}, endpoint:{1}, endpointList:{2}", sessionStatus, endpoint, endpointList));
            serviceManager.UpdateSession(client, endpoint, session, sessionStatus, endpointList);

            if (DbfSessionStatus.DBF_SESSION_STATUS_CONNECTED != sessionStatus)
            {
                return;
            }

            if (IntPtr.Zero == endpointList)
            {
                InvokeSingleEndpoint(endpoint, DbfEndpointDiscoveryResult.DBF_ENDPOINT_DISCOVERY_RESULT_DISCOVERED);
            }
        }

        /// <summary>
        /// Forwards only the property list to `InvokeNotification`; the client and session handles
        /// are not used.
        /// </summary>
        private void _notificationCb(IntPtr client, IntPtr session_h, IntPtr property_list, IntPtr user_data)
        {
            InvokeNotification(property_list);
        }

        /// <summary>
        /// Takes the service name from the native string and passes it on with the property list;
        /// the service session handle is not used.
        /// </summary>
        private void _serviceNotificationCb(dbf_string_t serviceName, IntPtr service_session_h, IntPtr property_list, IntPtr user_data)
        {
            InvokeServiceNotification(serviceName.str, property_list);
        }

        /// <summary>
        /// `user_data` is the ANSI device id allocated in `DbfClientGetProperty`. It is read, then
        /// freed straight away, so this callback must run exactly once per successful request. The
        /// property name is read for logging only.
        /// </summary>
        private void _getPropertyResultCb(IntPtr client, IntPtr session_h, DbfError result, IntPtr property_list, IntPtr user_data)
        {
            string propertyName = Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(property_list));
            string id = Marshal.PtrToStringAnsi(user_data);
            Marshal.FreeHGlobal(user_data);
            Log.Info(Definition.LogTag, string.Format("GET result: {0}, propertyName:{1}, deviceId:{2}", result, propertyName, id));

            InvokeGetPropertyResult(id, property_list, result);
        }

        /// <summary>
        /// Mirrors the get callback: it reads and frees the device-id buffer from
        /// `DbfClientSetProperty` before raising the set result with that id.
        /// </summary>
        private void _setPropertyResultCb(IntPtr client, IntPtr session_h, DbfError result, IntPtr property_list, IntPtr user_data)
        {
            string propertyName = Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(property_list));
            string id = Marshal.PtrToStringAnsi(user_data);
            Marshal.FreeHGlobal(user_data);
            Log.Info(Definition.LogTag, string.Format("SET result: {0}, propertyName:{1}, deviceId{2}", result, propertyName, id));

            InvokeSetPropertyResult(id, property_list, result);
        }
        #endregion
    }
}
