/*
 * Tizen.TV.SmartThings
 * DigitalButlerClientImpl.cs
 */

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Tizen;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// Wraps a native discovery-and-session client handle and turns its callbacks into managed
    /// events. DbfClientCreate must run first: it stores the handle in dbfClient, which every later
    /// native call passes, and DbfClientDestroy sets it back to zero. Searches report endpoints
    /// through callbacks that copy them, record them in the shared ServiceManager and reconnect
    /// them. The resulting session callbacks update the same manager, which later resolves service
    /// and device sessions for property and service requests. Result and notification callbacks
    /// wrap the native property lists and re-raise them through the internal events.
    /// </summary>
    internal class DbfClientImpl : IDisposable
    {
        internal event EventHandler<DeviceArgs> DeviceEventHandler_;
        internal event EventHandler<DeviceListArgs> DeviceListEventHandler_;

        /// <summary>
        /// Backing event for NotificationEventHandler; InvokeNotification raises it whenever the
        /// native session-notification callback fires.
        /// </summary>
        internal event EventHandler<NotificationArgs> NotificationEventHandler_;
        internal event EventHandler<NotificationArgs> NotificationEventHandler
        {
            // Each subscription first calls the native setter, registering
            // RefDbfClientSessionNotificationCb on dbfClient, and only then appends the handler.
            // The native return value is only logged, so the handler is added even if registration
            // fails, and dbfClient must already exist for the call to mean anything.
            add
            {
                var ret = Interop.DigitalButlerClient.DbfClientSetNotificationCallback(dbfClient, RefDbfClientSessionNotificationCb, IntPtr.Zero);
                Log.Info(Definition.LogTag, "DbfClientSetNotificationCallback() ret " + ret);
                NotificationEventHandler_ += value;
            }

            // Removing only detaches the managed handler; the native callback registration made in
            // add is left as it is.
            remove
            {
                NotificationEventHandler_ -= value;
            }
        }

        internal event EventHandler<PropertyResultArgs> SetPropertyResultEventHandler_;
        internal event EventHandler<PropertyResultArgs> GetPropertyResultEventHandler_;
        internal event EventHandler<ServiceNotificationArgs> ServiceNotificationEventHandler_;

        /// <summary>
        /// Shared record of endpoints and sessions per service and device id; the discovery and
        /// session callbacks write to it and the request methods read sessions back from it.
        /// </summary>
        private ServiceManager serviceManager = new ServiceManager();
        private IntPtr dbfClient = IntPtr.Zero;
        private bool disposed = false;

        /// <summary>
        /// Binds every native callback delegate to its handler method up front, so all later native
        /// calls pass the same delegate instances. It also forwards ServiceManager's
        /// device-list-ready event through OnDeviceListReady.
        /// </summary>
        internal DbfClientImpl()
        {
            RefDbfClientDeviceDiscoveredCb = _deviceCb;
            RefDbfClientDeviceListDiscoveredCb = _deviceListCb;
            RefDbfClientSessionStatusCb = _sessionCb;
            RefDbfClientSessionNotificationCb = _notificationCb;
            RefDbfClientServiceNotificationCb = _serviceNotificationCb;
            RefDbfClientGetPropertyResultCb = _getPropertyResultCb;
            RefDbfClientSetPropertyResultCb = _setPropertyResultCb;

            serviceManager.DeviceListReadyEventHandler += OnDeviceListReady;
        }

        /// <summary>
        /// The finalizer detaches from ServiceManager's event before marking the object disposed;
        /// Dispose(true) does not detach it.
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
        /// The disposed flag makes a second call return immediately. Neither branch releases
        /// dbfClient; that only happens in DbfClientDestroy.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
            }

            disposed = true;
        }

        /// <summary>
        /// Converts the name to the native string type before the call. On failure dbfClient stays
        /// zero and false is returned, so callers should check the result before any other method.
        /// </summary>
        internal bool DbfClientCreate(string client_name)
        {
            dbf_string_t str = DigitalButlerUtilAPI.DbfStringSet(client_name);
            dbfClient = Interop.DigitalButlerClient.DbfClientCreate(str);
            if (IntPtr.Zero == dbfClient)
            {
                Log.Error(Definition.LogTag, "DbfClientCreate() failed");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Discovered or lost endpoints arrive one at a time in _deviceCb through
        /// RefDbfClientDeviceDiscoveredCb. Returns true only for DBF_ERROR_NONE.
        /// </summary>
        internal bool DbfClientStartPassiveSearch(string serviceName)
        {
            DbfError ret = Interop.DigitalButlerClient.DbfClientStartPassiveSearch(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName), RefDbfClientDeviceDiscoveredCb, IntPtr.Zero);
            Log.Info(Definition.LogTag, String.Format("DbfClientStartPassiveSearch({0}), ret:{1}", serviceName, ret));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        internal bool DbfClientStopPassiveSearch(string serviceName)
        {
            DbfError ret = Interop.DigitalButlerClient.DbfClientStopPassiveSearch(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName));
            Log.Info(Definition.LogTag, String.Format("DbfClientStopPassiveSearch({0}) ret:{1}", serviceName, ret));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// Like the passive search, but passes the caller's timeout through unchanged. Results
        /// still arrive one endpoint at a time via _deviceCb.
        /// </summary>
        internal bool DbfClientStartActiveSearch(string serviceName, uint timeout)
        {
            DbfError ret = Interop.DigitalButlerClient.DbfClientStartActiveSearch(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName), RefDbfClientDeviceDiscoveredCb, timeout, IntPtr.Zero);
            Log.Info(Definition.LogTag, String.Format("DbfClientStartActiveSearch({0}) ret:{1}", serviceName, ret));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        internal bool DbfClientStopActiveSearch(string serviceName)
        {
            DbfError ret = Interop.DigitalButlerClient.DbfClientStopActiveSearch(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName));
            Log.Info(Definition.LogTag, String.Format("DbfClientStopActiveSearch({0}) ret:{1}", serviceName, ret));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// Unlike the other searches, this one registers the list callback, so all results arrive
        /// together in _deviceListCb as one endpoint list.
        /// </summary>
        internal bool DbfClientStartActiveSearchAll(string serviceName, uint timeout)
        {
            DbfError ret = Interop.DigitalButlerClient.DbfClientStartActiveSearchAll(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName), RefDbfClientDeviceListDiscoveredCb, timeout, IntPtr.Zero);
            Log.Info(Definition.LogTag, String.Format("DbfClientStartActiveSearchAll({0}) ret:{1}", serviceName, ret));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// Needs a service session that DbfClientSubscribeService stored earlier for this client
        /// and service name. Without one it returns false and never reaches the native call.
        /// </summary>
        internal bool DbfClientAddDevice(string serviceName, DbfEndpoint endpoint)
        {
            IntPtr session_h = serviceManager.GetServiceSession(dbfClient, serviceName);
            if (IntPtr.Zero == session_h)
            {
                Log.Error(Definition.LogTag, "serviceSession not found");
                return false;
            }

            DbfError ret = Interop.DigitalButlerClient.DbfClientAddDevice(dbfClient, session_h, endpoint.GetHandle());
            Log.Info(Definition.LogTag, String.Format("DbfClientAddDevice({0}) ret:{1}", serviceName, ret));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// The session status is reported later in _sessionCb. user_data comes back there as its
        /// last argument, which _sessionCb treats as the endpoint list.
        /// </summary>
        internal bool DbfClientConnect(IntPtr endpoint_h, DbfServiceRequestType type, uint timeout, IntPtr user_data)
        {
            DbfError ret = Interop.DigitalButlerClient.DbfClientConnect(dbfClient, endpoint_h, type, RefDbfClientSessionStatusCb, timeout, user_data);
            Log.Info(Definition.LogTag, "DbfClientConnect() ret " + ret);
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// The returned session is stored in ServiceManager even when it is zero, so a failed
        /// subscribe replaces an earlier session for that name. DbfClientAddDevice and
        /// DbfClientRequestService read this stored value.
        /// </summary>
        internal bool DbfClientSubscribeService(string serviceName)
        {
            IntPtr service_session_h = Interop.DigitalButlerClient.DbfClientSubscribeService(dbfClient, DigitalButlerUtilAPI.DbfStringSet(serviceName), RefDbfClientServiceNotificationCb, IntPtr.Zero);
            Log.Info(Definition.LogTag, "DbfClientSubscribeService(" + serviceName + ") ");
            serviceManager.SetServiceSession(dbfClient, serviceName, service_session_h);
            return (IntPtr.Zero != service_session_h) ? true : false;
        }

        internal bool DbfClientDisconnect(IntPtr session_h, DbfServiceRequestType type)
        {
            DbfError ret = Interop.DigitalButlerClient.DbfClientDisconnect(dbfClient, session_h, type);
            Log.Info(Definition.LogTag, "DbfClientDisconnect() ret " + ret);
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// The session is looked up by service name and device id, so the device must already have
        /// a session recorded by _sessionCb. Both null checks run before the device id is copied to
        /// unmanaged memory, so those early returns allocate nothing.
        /// </summary>
        internal bool DbfClientGetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, uint timeout)
        {
            IntPtr user_data = IntPtr.Zero;
            IntPtr property_list_h = propertyList.GetPropertyListHandle();
            if (IntPtr.Zero == property_list_h)
            {
                Log.Error(Definition.LogTag, "property list handle is null");
                return false;
            }

            IntPtr session_h = GetSessionHandle(serviceName, deviceId);
            if (IntPtr.Zero == session_h)
            {
                Log.Error(Definition.LogTag, "session not found for service:" + serviceName + ", deviceId:" + deviceId);
                return false;
            }

            // Ownership of this ANSI copy: it is freed here only when the call fails. On success
            // it stays allocated, and _getPropertyResultCb reads the device id from its user_data
            // and frees that pointer.
            IntPtr deviceIdPtr = Marshal.StringToHGlobalAnsi(deviceId);
            DbfError ret = Interop.DigitalButlerClient.DbfClientGetProperty(dbfClient, session_h, property_list_h, RefDbfClientGetPropertyResultCb, timeout, ref user_data, deviceIdPtr);
            if (ret != DbfError.DBF_ERROR_NONE)
            {
                Marshal.FreeHGlobal(deviceIdPtr);
            }
            Log.Info(Definition.LogTag, String.Format("ret: {0}, service:{1}, deviceId:{2}, propertyName:{3}, timeout:{4}", ret, serviceName, deviceId, propertyList.GetName(), timeout));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// Mirrors DbfClientGetProperty step for step, but the answer comes back through
        /// _setPropertyResultCb and SetPropertyResultEventHandler_.
        /// </summary>
        internal bool DbfClientSetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, uint timeout)
        {
            IntPtr user_data = IntPtr.Zero;
            IntPtr property_list_h = propertyList.GetPropertyListHandle();
            if (IntPtr.Zero == property_list_h)
            {
                Log.Error(Definition.LogTag, "property list handle is null");
                return false;
            }

            IntPtr session_h = GetSessionHandle(serviceName, deviceId);
            if (IntPtr.Zero == session_h)
            {
                Log.Error(Definition.LogTag, "session not found for service:" + serviceName + ", deviceId:" + deviceId);
                return false;
            }

            // Freed here only on failure; on success _setPropertyResultCb frees the pointer it
            // receives as user_data after reading the device id.
            IntPtr deviceIdPtr = Marshal.StringToHGlobalAnsi(deviceId);
            DbfError ret = Interop.DigitalButlerClient.DbfClientSetProperty(dbfClient, session_h, property_list_h, RefDbfClientSetPropertyResultCb, timeout, ref user_data, deviceIdPtr);
            if (ret != DbfError.DBF_ERROR_NONE)
            {
                Marshal.FreeHGlobal(deviceIdPtr);
            }
            Log.Info(Definition.LogTag, String.Format("ret: {0}, service:{1}, deviceId:{2}, propertyName:{3}, timeout:{4}", ret, serviceName, deviceId, propertyList.GetName(), timeout));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// Sends the property list on the service-level session from DbfClientSubscribeService, not
        /// on a per-device session, so no device id is involved.
        /// </summary>
        internal bool DbfClientRequestService(string serviceName, DbfPropertyList propertyList)
        {
            IntPtr property_list_h = propertyList.GetPropertyListHandle();
            if (IntPtr.Zero == property_list_h)
            {
                Log.Error(Definition.LogTag, "property list handle is null");
                return false;
            }

            IntPtr service_session_h = serviceManager.GetServiceSession(dbfClient, serviceName);
            if (IntPtr.Zero == service_session_h)
            {
                Log.Error(Definition.LogTag, "serviceSession not found");
                return false;
            }

            DbfError ret = Interop.DigitalButlerClient.DbfClientRequestService(dbfClient, service_session_h, property_list_h);
            Log.Info(Definition.LogTag, "DbfClientRequestService() ret " + ret);
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// dbfClient is zeroed whatever the native result, so a failed destroy cannot be retried
        /// through this object.
        /// </summary>
        internal bool DbfClientDestroy()
        {
            DbfError ret = Interop.DigitalButlerClient.DbfClientDestroy(dbfClient);
            Log.Info(Definition.LogTag, "DbfClientDestroy() ret " + ret);
            dbfClient = IntPtr.Zero;
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        /// <summary>
        /// Records the copied endpoint under its device id, then replaces any existing session for
        /// that service and device. It disconnects the old session first and then connects the new
        /// endpoint with the fixed timeout argument 5. Zero is passed as user_data, so _sessionCb
        /// later takes the single-endpoint path and raises DeviceEventHandler_.
        /// </summary>
        private void updateSingleEndpoint(IntPtr client, string serviceName, IntPtr ep)
        {
            string id = ServiceManager.RetrieveDeviceIdFromEndpoint(ep);
            serviceManager.UpdateEndpoint(client, id, serviceName, ep);
            IntPtr session = serviceManager.GetSession(serviceName, id);
            if (IntPtr.Zero != session)
            {
                DbfError unSubscribe = Interop.DigitalButlerClient.DbfClientDisconnect(client, session, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL);
                Log.Info(Definition.LogTag, String.Format("DbfClientDisconnect() result:{0} id:{1}", unSubscribe, id));
            }

            DbfError subscribe = Interop.DigitalButlerClient.DbfClientConnect(client, ep, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL, RefDbfClientSessionStatusCb, 5, IntPtr.Zero);
            Log.Info(Definition.LogTag, String.Format("DbfClientConnect() result:{0}, id:{1}", subscribe, id));
        }

        /// <summary>
        /// Walks the copied list with GetFirst followed by GetNext until a zero handle. Each
        /// endpoint gets the same treatment as updateSingleEndpoint, except that the list handle is
        /// stored with it and passed as user_data. For a list of three endpoints, for example,
        /// there are three UpdateEndpoint calls and three connects, each carrying the same list
        /// handle.
        /// </summary>
        private void updateEndpointList(IntPtr client, string serviceName, IntPtr endpointList)
        {
            // An empty list returns zero here, skips this block, and GetNext is then called with a
            // zero current endpoint.
            IntPtr deviceEp = Interop.DigitalButlerEndpointList.DbfEndpointListGetFirst(endpointList);
            if (deviceEp != IntPtr.Zero)
            {
                string id = ServiceManager.RetrieveDeviceIdFromEndpoint(deviceEp);
                serviceManager.UpdateEndpoint(client, id, serviceName, deviceEp, endpointList);
                IntPtr session = serviceManager.GetSession(serviceName, id);
                if (IntPtr.Zero != session)
                {
                    DbfError unSubscribe = Interop.DigitalButlerClient.DbfClientDisconnect(client, session, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL);
                    Log.Info(Definition.LogTag, String.Format("DbfClientDisconnect() result:{0} id:{1}", unSubscribe, id));
                }

                DbfError subscribe = Interop.DigitalButlerClient.DbfClientConnect(client, deviceEp, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL, RefDbfClientSessionStatusCb, 5, endpointList);
                Log.Info(Definition.LogTag, String.Format("DbfClientConnect() result:{0}, id:{1}, endpointList:{2}", subscribe, id, endpointList));
            }

            // Continues from the endpoint handled last, so the first one is not processed twice.
            while ((deviceEp = Interop.DigitalButlerEndpointList.DbfEndpointListGetNext(endpointList, deviceEp)) != IntPtr.Zero)
            {
                string id = ServiceManager.RetrieveDeviceIdFromEndpoint(deviceEp);
                serviceManager.UpdateEndpoint(client, id, serviceName, deviceEp, endpointList);
                IntPtr session = serviceManager.GetSession(serviceName, id);
                if (IntPtr.Zero != session)
                {
                    DbfError unSubscribe = Interop.DigitalButlerClient.DbfClientDisconnect(client, session, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL);
                    Log.Info(Definition.LogTag, String.Format("DbfClientDisconnect() result:{0} id:{1}", unSubscribe, id));
                }

                DbfError subscribe = Interop.DigitalButlerClient.DbfClientConnect(client, deviceEp, DbfServiceRequestType.DBF_SERVICE_REQUEST_TYPE_GENERAL, RefDbfClientSessionStatusCb, 5, endpointList);
                Log.Info(Definition.LogTag, String.Format("DbfClientConnect() result:{0}, id:{1}, endpointList:{2}", subscribe, id, endpointList));
            }
        }

        /// <summary>
        /// Reads the list's name from native memory and wraps the same native handle together with
        /// that name in a managed DbfPropertyList.
        /// </summary>
        private DbfPropertyList _ConvertPropertyList(IntPtr property_list_h)
        {
            string name = Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(property_list_h));
            return new DbfPropertyList(name, property_list_h);
        }

        /// <summary>
        /// This is the only path by which list-discovered devices reach DeviceListEventHandler_
        /// once they are connected; _sessionCb raises no per-device event for them.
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
        /// The service name is read even when endpoint is zero. Endpoint is set only for a non-zero
        /// handle, and the logged id then stays empty.
        /// </summary>
        private void InvokeSingleEndpoint(IntPtr endpoint, DbfEndpointDiscoveryResult result)
        {
            DeviceArgs args = new DeviceArgs();
            args.Result = result;
            args.ServiceName = ServiceManager.RetrieveServiceNameFromEndpoint(endpoint);

            string id = String.Empty;
            if (IntPtr.Zero != endpoint)
            {
                args.Endpoint = new DbfEndpoint(endpoint);
                id = args.Endpoint.GetDeviceId();
            }

            Log.Error(Definition.LogTag, String.Format("serviceName:{0}, deviceId:{1}, Result:{2}", args.ServiceName, id, args.Result));
            DeviceEventHandler_?.Invoke(this, args);
        }

        private void InvokeNotification(IntPtr propertyListPtr)
        {
            Log.Info(Definition.LogTag, "InvokeNotification");

            DbfPropertyList propertyList = _ConvertPropertyList(propertyListPtr);
            NotificationArgs args = new NotificationArgs();
            args.PropertyList = propertyList;
            NotificationEventHandler_?.Invoke(this, args);
        }

        private void InvokeServiceNotification(string serviceName, IntPtr property_list)
        {
            Log.Info(Definition.LogTag, "InvokeServiceNotification. serviceName:" + serviceName);

            DbfPropertyList propertyList = _ConvertPropertyList(property_list);
            ServiceNotificationArgs args = new ServiceNotificationArgs();
            args.ServiceName = serviceName;
            args.PropertyList = propertyList;
            ServiceNotificationEventHandler_?.Invoke(this, args);
        }

        /// <summary>
        /// PropertyList is filled only on DBF_ERROR_NONE; for any other result the args carry just
        /// the error and the device id.
        /// </summary>
        private void InvokeSetPropertyResult(string deviceId, IntPtr property_list, DbfError result)
        {
            PropertyResultArgs args = new PropertyResultArgs();
            args.Result = result;
            args.DeviceId = deviceId;
            if (DbfError.DBF_ERROR_NONE == result)
            {
                args.PropertyList = _ConvertPropertyList(property_list);
            }
            SetPropertyResultEventHandler_?.Invoke(this, args);
        }

        private void InvokeGetPropertyResult(string deviceId, IntPtr property_list, DbfError result)
        {
            PropertyResultArgs args = new PropertyResultArgs();
            args.Result = result;
            args.DeviceId = deviceId;
            if (DbfError.DBF_ERROR_NONE == result)
            {
                args.PropertyList = _ConvertPropertyList(property_list);
            }
            GetPropertyResultEventHandler_?.Invoke(this, args);
        }

        /// <summary>
        /// Any result other than DISCOVERED is forwarded at once with the callback's own endpoint
        /// handle. A discovered endpoint is copied first, and the copy is what ServiceManager
        /// stores and what gets connected.
        /// </summary>
        private void _deviceCb(IntPtr client, dbf_string_t serviceName, DbfEndpointDiscoveryResult result, IntPtr endpoint, IntPtr user_data)
        {
            Log.Error(Definition.LogTag, String.Format("_deviceCb:{0}, result:{1}", serviceName.str, result));

            if (DbfEndpointDiscoveryResult.DBF_ENDPOINT_DISCOVERY_RESULT_DISCOVERED != result)
            {
                InvokeSingleEndpoint(endpoint, result);
                return;
            }

            IntPtr ep = Interop.DigitalButlerEndpoint.DbfEndpointCopy(endpoint);
            if (IntPtr.Zero == ep)
            {
                Log.Error(Definition.LogTag, "DbfEndpointCopy() failed");
                return;
            }

            updateSingleEndpoint(client, serviceName.str, ep);
        }

        /// <summary>
        /// Non-discovered results raise a list event carrying only the result and service name. A
        /// discovered list is copied, and the copy is walked by updateEndpointList.
        /// </summary>
        private void _deviceListCb(IntPtr client, dbf_string_t serviceName, DbfEndpointDiscoveryResult result, IntPtr endpointList, IntPtr user_data)
        {
            Log.Error(Definition.LogTag, String.Format("_deviceListCb:{0}, result:{1}", serviceName.str, result));

            if (DbfEndpointDiscoveryResult.DBF_ENDPOINT_DISCOVERY_RESULT_DISCOVERED != result)
            {
                var args = new DeviceListArgs();
                args.Result = result;
                args.ServiceName = serviceName.str;
                DeviceListEventHandler_?.Invoke(this, args);
                return;
            }

            IntPtr epl = Interop.DigitalButlerEndpointList.DbfEndpointListCopy(endpointList);
            if (IntPtr.Zero == epl)
            {
                Log.Error(Definition.LogTag, "DbfEndpointListCopy() failed");
                return;
            }

            updateEndpointList(client, serviceName.str, epl);
        }

        /// <summary>
        /// ServiceManager is updated for every status, before any filtering. Only CONNECTED goes
        /// further, and only endpoints connected with zero user_data, the single-endpoint path,
        /// raise a device event here.
        /// </summary>
        private void _sessionCb(IntPtr client, IntPtr session, IntPtr endpoint, DbfSessionStatus sessionStatus, IntPtr endpointList)
        {
            Log.Error(Definition.LogTag, String.Format("_sessionCb called. status:{0}, endpoint:{1}, endpointList:{2}", sessionStatus, endpoint, endpointList));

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
        /// session_h and user_data are ignored; only the property list is passed on.
        /// </summary>
        private void _notificationCb(IntPtr client, IntPtr session_h, IntPtr property_list, IntPtr user_data)
        {
            InvokeNotification(property_list);
        }

        private void _serviceNotificationCb(dbf_string_t serviceName, IntPtr service_session_h, IntPtr property_list, IntPtr user_data)
        {
            InvokeServiceNotification(serviceName.str, property_list);
        }

        /// <summary>
        /// The device id travels as the unmanaged string given as user_data. It is read and then
        /// freed before the event is raised, so user_data must not be used after this point.
        /// </summary>
        private void _getPropertyResultCb(IntPtr client, IntPtr session_h, DbfError result, IntPtr property_list, IntPtr user_data)
        {
            string name = Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(property_list));
            string deviceId = Marshal.PtrToStringAnsi(user_data);
            Marshal.FreeHGlobal(user_data);
            Log.Info(Definition.LogTag, String.Format("GET result: {0}, propertyName:{1}, deviceId:{2}", result, name, deviceId));
            InvokeGetPropertyResult(deviceId, property_list, result);
        }

        /// <summary>
        /// Same ownership rule as the get callback: the device id string is freed here after it is
        /// read.
        /// </summary>
        private void _setPropertyResultCb(IntPtr client, IntPtr session_h, DbfError result, IntPtr property_list, IntPtr user_data)
        {
            string name = Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(property_list));
            string deviceId = Marshal.PtrToStringAnsi(user_data);
            Marshal.FreeHGlobal(user_data);
            Log.Info(Definition.LogTag, String.Format("SET result: {0}, propertyName:{1}, deviceId{2}", result, name, deviceId));
            InvokeSetPropertyResult(deviceId, property_list, result);
        }


        /// <summary>
        /// These fields keep the callback delegates reachable for as long as this object lives,
        /// because the native code holds only function pointers created from them.
        /// </summary>
        internal DbfClientDeviceDiscoveredCb RefDbfClientDeviceDiscoveredCb = null;
        internal DbfClientDeviceListDiscoveredCb RefDbfClientDeviceListDiscoveredCb = null;
        internal DbfClientSessionStatusCb RefDbfClientSessionStatusCb = null;
        internal DbfClientGetPropertyResultCb RefDbfClientGetPropertyResultCb = null;
        internal DbfClientSetPropertyResultCb RefDbfClientSetPropertyResultCb = null;
        internal DbfClientServiceNotificationCb RefDbfClientServiceNotificationCb = null;
        internal DbfClientSessionNotificationCb RefDbfClientSessionNotificationCb = null;

        /// <summary>
        /// Each callback delegate is declared Cdecl to match how the native library invokes it; a
        /// parameter list that disagrees with the native signature would corrupt the call.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientDeviceDiscoveredCb(IntPtr client, dbf_string_t service_name, DbfEndpointDiscoveryResult result, IntPtr endpoint_h, IntPtr user_data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientDeviceListDiscoveredCb(IntPtr client, dbf_string_t service_name, DbfEndpointDiscoveryResult result, IntPtr endpoint_list_h, IntPtr user_data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientSessionStatusCb(IntPtr client, IntPtr session_h, IntPtr endpoint_h, DbfSessionStatus session_status, IntPtr user_data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientGetPropertyResultCb(IntPtr client, IntPtr session_h, DbfError result, IntPtr property_list, IntPtr user_data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientGetServicePropertyResultCb(IntPtr client, dbf_string_t service_name, IntPtr property_list, DbfError result, IntPtr user_data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientSetPropertyResultCb(IntPtr client, IntPtr session_h, DbfError result, IntPtr property_list, IntPtr user_data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientSetServicePropertyResultCb(IntPtr client, dbf_string_t service_name, IntPtr property_list, DbfError result, IntPtr user_data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientServiceNotificationCb(dbf_string_t serviceName, IntPtr service_session_h, IntPtr property_list, IntPtr user_data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void DbfClientSessionNotificationCb(IntPtr client, IntPtr session_h, IntPtr property_list, IntPtr user_data);
    }
}
