/*
 * Keeps per-service state for native endpoints and sessions, keyed by service name and then by
 * device id. It raises a device-list-ready event once every device from one discovered endpoint
 * list has finished connecting. UpdateEndpointList walks the native list, stores each endpoint
 * under its device id and records the device as waiting on that list. UpdateSession then removes a
 * device from the waiting set on connect or timeout, and stores or clears its session handle. When
 * a list's waiting set empties, its Service builds DbfEndpoint objects from the list and raises
 * its event, which the manager forwards to its own subscribers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvoTix
{
    internal sealed class ServiceManager
    {
        /// <summary>
        /// One Service per name; GetService adds entries on first use and nothing here removes
        /// them.
        /// </summary>
        private Dictionary<string, Service> serviceDict = new Dictionary<string, Service>();
        private object serviceDictLock = new object();

        /// <summary>
        /// Raised with this manager as sender whenever any Service reports that every device of one
        /// endpoint list is done connecting.
        /// </summary>
        internal event EventHandler<DeviceListArgs> DeviceListReadyEventHandler;

        public ServiceManager()
        {
        }

        /// <summary>
        /// Walks the native list with GetFirst and then GetNext until a zero handle comes back.
        /// Each endpoint is stored, and its device is added to the waiting set of endpointListH.
        /// Example: a list holding devices A and B leaves the service waiting on [A, B] for that
        /// list.
        /// </summary>
        internal void UpdateEndpointList(IntPtr clientPtr, string serviceName, IntPtr endpointListH)
        {
            Log.Info(Definition.LogTag, "serviceName:"+serviceName);

            IntPtr endpoint = Interop.DigitalButlerEndpointList.DbfEndpointListGetFirst(endpointListH);
            if (IntPtr.Zero != endpoint)
            {
                string deviceId = RetrieveDeviceIdFromEndpoint(endpoint);
                UpdateEndpoint(clientPtr, deviceId, serviceName, endpoint, endpointListH);
            }

            // GetNext takes the previous endpoint, so endpoint must keep its last value between
            // passes; when GetFirst returned zero, the loop still calls GetNext once with
            // IntPtr.Zero.
            while (IntPtr.Zero != (endpoint = Interop.DigitalButlerEndpointList.DbfEndpointListGetNext(endpointListH, endpoint)))
            {
                string deviceId = RetrieveDeviceIdFromEndpoint(endpoint);
                UpdateEndpoint(clientPtr, deviceId, serviceName, endpoint, endpointListH);
            }
        }

        internal void UpdateEndpoint(IntPtr clientPtr, string deviceId, string serviceName, IntPtr endpointH, IntPtr endpointListH)
        {
            GetService(serviceName).UpdateEndpoint(clientPtr, deviceId, endpointH, endpointListH);
        }

        /// <summary>
        /// This overload stores the endpoint without adding the device to any waiting set, so that
        /// device never counts toward the device-list-ready event.
        /// </summary>
        internal void UpdateEndpoint(IntPtr clientPtr, string deviceId, string serviceName, IntPtr endpointH)
        {
            GetService(serviceName).UpdateEndpoint(clientPtr, deviceId, endpointH);
        }

        /// <summary>
        /// CONNECTED and CONNECTION_TIME_OUT both count as finished for the waiting set. CONNECTED
        /// also stores the session, and DISCONNECTED or CONNECTION_TIME_OUT clear it. Example: with
        /// a list waiting on [A, B], A connecting leaves [B] and stores A's session; B then timing
        /// out leaves [] and raises the event with both endpoints.
        /// </summary>
        internal void UpdateSession(IntPtr clientPtr, IntPtr endpointPtr, IntPtr sessionPtr, DbfSessionStatus sessionStatus, IntPtr endpointListPtr)
        {
            // An endpoint without a service name yields an empty string, and GetService then
            // creates or reuses a Service stored under "".
            string serviceName = RetrieveServiceNameFromEndpoint(endpointPtr);
            string deviceId = RetrieveDeviceIdFromEndpoint(endpointPtr);

            Log.Error(Definition.LogTag, String.Format("serviceName:{0}, deviceId:{1}, endpointList:{2}", serviceName, deviceId, endpointListPtr));

            Service service = GetService(serviceName);

            if (sessionStatus == DbfSessionStatus.DBF_SESSION_STATUS_CONNECTED || 
            sessionStatus == DbfSessionStatus.DBF_SESSION_STATUS_CONNECTION_TIME_OUT)
            {
                service.HandleWaitingConnected(clientPtr, deviceId, endpointPtr, endpointListPtr);
            }

            if (sessionStatus == DbfSessionStatus.DBF_SESSION_STATUS_CONNECTED)
            {
                service.UpdateSession(clientPtr, deviceId, sessionPtr);
            }

            // Only the session that ended is dropped, not a newer one stored since.
            if ((sessionStatus == DbfSessionStatus.DBF_SESSION_STATUS_DISCONNECTED ||
                sessionStatus == DbfSessionStatus.DBF_SESSION_STATUS_CONNECTION_TIME_OUT) &&
                service.GetSession(deviceId) == sessionPtr)
            {
                service.UpdateSession(clientPtr, deviceId, IntPtr.Zero);
            }
        }

        /// <summary>
        /// ContainsService is checked first, so asking about an unknown service returns IntPtr.Zero
        /// without creating an entry, unlike the accessors that go through GetService.
        /// </summary>
        internal IntPtr GetSession(string serviceName, string deviceId)
        {
            IntPtr sessionPtr = IntPtr.Zero;
            if (ContainsService(serviceName))
            {
                sessionPtr = GetService(serviceName).GetSession(deviceId);
            }
            return sessionPtr;
        }

        /// <summary>
        /// The service-wide session is one value per Service, separate from the per-device
        /// sessions; setting it replaces any earlier value.
        /// </summary>
        internal void SetServiceSession(IntPtr client, string serviceName, IntPtr serviceSession)
        {
            GetService(serviceName).ServiceSession = serviceSession;
            Log.Info(Definition.LogTag, "serviceSession added for " + serviceName);
        }

        internal IntPtr GetServiceSession(IntPtr client, string serviceName)
        {
            return GetService(serviceName).ServiceSession;
        }

        /// <summary>
        /// Returns string.Empty instead of null when the native pointer is zero, so the result can
        /// always be used as a dictionary key.
        /// </summary>
        internal static string RetrieveServiceNameFromEndpoint(IntPtr endpointPtr)
        {
            string serviceName = string.Empty;
            IntPtr serviceNamePtr = Interop.DigitalButlerEndpoint.DbfEndpointGetServiceName(endpointPtr);
            if (serviceNamePtr==IntPtr.Zero)
            {
                Log.Error(Definition.LogTag, "service name null!");
                return serviceName;
            }
            serviceName = Marshal.PtrToStringAnsi(serviceNamePtr);
            return serviceName;
        }

        /// <summary>
        /// Same zero-pointer rule as RetrieveServiceNameFromEndpoint, returning string.Empty for a
        /// missing device id.
        /// </summary>
        internal static string RetrieveDeviceIdFromEndpoint(IntPtr endpoint)
        {
            IntPtr deviceIdPtr = Interop.DigitalButlerEndpoint.DbfEndpointGetDeviceId(endpoint);
            if(IntPtr.Zero == deviceIdPtr)
            {
                Log.Error(Definition.LogTag, "device id null!");
                return string.Empty;
            }
            return Marshal.PtrToStringAnsi(deviceIdPtr);
        }

        private void OnDeviceListReady(object sender, DeviceListArgs args)
        {
            Log.Error(Definition.LogTag, "OnDeviceListReady in ServiceManager");
            DeviceListReadyEventHandler?.Invoke(this, args);
        }

        /// <summary>
        /// Lookup and creation happen under one lock, so two threads asking for the same new name
        /// get the same Service, and OnDeviceListReady is subscribed once per created Service.
        /// </summary>
        private Service GetService(string serviceName)
        {
            lock(serviceDictLock)
            {
                Service service = null;
                if (serviceDict.ContainsKey(serviceName))
                {
                    service = serviceDict[serviceName];
                }
                else
                {
                    Log.Info(Definition.LogTag, "new service:"+serviceName);
                    service = new Service(serviceName);
                    service.DeviceListReadyEventHandler += OnDeviceListReady;
                    serviceDict[serviceName] = service;
                }
                return service;
            }
        }

        /// <summary>
        /// Stores the service under its own name without subscribing OnDeviceListReady to it.
        /// </summary>
        private void SetService(Service service)
        {
            lock(serviceDictLock)
            {
                serviceDict[service.ServiceName] = service;
            }
        }

        private bool ContainsService(string serviceName)
        {
            lock(serviceDictLock)
            {
                return serviceDict.ContainsKey(serviceName);
            }
        }

        /// <summary>
        /// Per-service store: endpoint and session handles by device id, plus the device ids still
        /// waiting to connect for each native endpoint list. Each of the three dictionaries has its
        /// own lock.
        /// </summary>
        internal class Service
        {
            private string serviceName = string.Empty;
            private IntPtr serviceSession = IntPtr.Zero;

            private Dictionary<string, IntPtr> endpointDict = new Dictionary<string, IntPtr>();
            private Dictionary<string, IntPtr> sessionDict = new Dictionary<string, IntPtr>();

            /// <summary>
            /// Keyed by native endpoint list pointer; an entry lives from the first device recorded
            /// for that list until its last waiting device finishes.
            /// </summary>
            private Dictionary<IntPtr, List<string>> endpointDictWaitingConnected = new Dictionary<IntPtr, List<string>>();

            private object endpointDictLock = new object();
            private object sessionDictLock = new object();
            private object waitingDictLock = new object();

            internal string ServiceName
            {
                get{ return this.serviceName; }
            }

            internal IntPtr ServiceSession
            {
                get{ return this.serviceSession; }
                set{ this.serviceSession = value; }
            }

            internal event EventHandler<DeviceListArgs> DeviceListReadyEventHandler;

            internal Service(string serviceName)
            {
                this.serviceName = serviceName;
            }

            /// <summary>
            /// The endpoint lock is released before the waiting set is updated, so this method
            /// never holds both locks at once.
            /// </summary>
            internal void UpdateEndpoint(IntPtr clientPtr, string deviceId, IntPtr endpointPtr, IntPtr endpointListPtr)
            {
                lock(endpointDictLock)
                {
                    // The handle already stored for this device is destroyed before it is
                    // overwritten. The helpers lock endpointDictLock again on the same thread,
                    // which C# lock allows.
                    TryDestroyOldEndpoint(deviceId);
                    SetEndpoint(deviceId, endpointPtr);
                }
                UpdateWaitingConnecedList(deviceId, endpointListPtr);
            }

            internal void UpdateEndpoint(IntPtr clientPtr, string deviceId, IntPtr endpointPtr)
            {
                lock(endpointDictLock)
                {
                    TryDestroyOldEndpoint(deviceId);
                    SetEndpoint(deviceId, endpointPtr);
                }
            }

            internal void UpdateSession(IntPtr clientPtr, string deviceId, IntPtr sessionPtr)
            {
                lock(sessionDictLock)
                {
                    // Storing IntPtr.Zero keeps the device key but marks it as having no session;
                    // GetSession returns IntPtr.Zero in both cases.
                    sessionDict[deviceId] = sessionPtr;
                    Log.Error(Definition.LogTag, "SessionPtr set for id:"+deviceId);
                }
            }

            internal void HandleWaitingConnected(IntPtr clientPtr, string deviceId, IntPtr endpointPtr, IntPtr endpointListPtr)
            {
                // A zero list handle means there is no waiting set to update.
                if (IntPtr.Zero == endpointListPtr)
                {
                    Log.Info(Definition.LogTag, "endpoint list == IntPtr.Zero return!");
                    return;
                }

                lock (waitingDictLock)
                {
                    if (!endpointDictWaitingConnected.ContainsKey(endpointListPtr))
                    {
                        Log.Error(Definition.LogTag, String.Format("endpointListPtr NOT found in endpointDictWaitingConnectedDict, key:{0}", endpointListPtr));
                        return;
                    }

                    var deviceList = endpointDictWaitingConnected[endpointListPtr];
                    if (!deviceList.Contains(deviceId))
                    {
                        Log.Error(Definition.LogTag, "deviceId not found in waitingDeviceList, deviceId:"+deviceId);
                        return;
                    }

                    // List.Remove drops only the first occurrence, so a device recorded twice for
                    // the same list must finish twice before that list can complete.
                    bool removed = deviceList.Remove(deviceId);
                    Log.Error(Definition.LogTag, String.Format("removed:{0}, deviceId:{1}", removed, deviceId));

                    // The event is raised while waitingDictLock is still held, and only then is
                    // the list's entry removed, so each list raises the event once each time its
                    // waiting set drains.
                    if (deviceList.Count == 0)
                    {
                        InvokeEndpointList(endpointListPtr);
                        endpointDictWaitingConnected.Remove(endpointListPtr);
                    }
                }
            }

            internal IntPtr GetSession(string deviceId)
            {
                lock(sessionDictLock)
                {
                    IntPtr sessionPtr = IntPtr.Zero;
                    if (sessionDict.ContainsKey(deviceId))
                    {
                        sessionPtr = sessionDict[deviceId];
                    }
                    return sessionPtr;
                }
            }

            private void TryDestroyOldEndpoint(string deviceId)
            {
                lock(endpointDictLock)
                {
                    if (endpointDict.ContainsKey(deviceId))
                    {
                        DbfError err = Interop.DigitalButlerEndpoint.DbfEndpointDestroy(endpointDict[deviceId]);
                        Log.Info(Definition.LogTag, String.Format("ep contained DbfEndpointDestroy() device_id:{0}, err:{1}",deviceId,err));
                    }
                }
            }

            private void SetEndpoint(string deviceId, IntPtr endpoint)
            {
                lock(endpointDictLock)
                {
                    endpointDict[deviceId] = endpoint;
                    Log.Error(Definition.LogTag, "EndpointPtr set for id:"+deviceId);
                }
            }

            private void UpdateWaitingConnecedList(string deviceId, IntPtr endpointListPtr)
            {
                lock (waitingDictLock)
                {
                    // Reuses the existing waiting set for this list or starts a new one; a device
                    // id already present is added again.
                    List<string> deviceList = 
                    endpointDictWaitingConnected.ContainsKey(endpointListPtr)?
                    endpointDictWaitingConnected[endpointListPtr]:
                    new List<string>();

                    deviceList.Add(deviceId);
                    endpointDictWaitingConnected[endpointListPtr] = deviceList;
                    Log.Error(Definition.LogTag, "waiting endpoint added:"+deviceId);
                }
            }

            private void InvokeEndpointList(IntPtr endpointList)
            {
                Log.Info(Definition.LogTag, "InvokeEndpointList !!!");
                DeviceListArgs list = new DeviceListArgs();
                list.ServiceName = serviceName;
                list.EndpointList = MakeDbfEndpointList(endpointList);
                list.Result = DbfEndpointDiscoveryResult.DBF_ENDPOINT_DISCOVERY_RESULT_DISCOVERED;
                // Result is always DISCOVERED here. EndpointList is rebuilt by walking the native
                // list again, not from the waiting set.
                DeviceListReadyEventHandler?.Invoke(this, list);
            }

            /// <summary>
            /// Wraps each endpoint of the native list in a new DbfEndpoint, walking it with
            /// GetFirst and GetNext as UpdateEndpointList does.
            /// </summary>
            private List<DbfEndpoint> MakeDbfEndpointList(IntPtr endpointList)
            {
                List<DbfEndpoint> list = new List<DbfEndpoint>();
                IntPtr Endpoint = Interop.DigitalButlerEndpointList.DbfEndpointListGetFirst(endpointList);

                if (IntPtr.Zero != Endpoint)
                {
                    list.Add(new DbfEndpoint(Endpoint));
                }

                while (IntPtr.Zero != (Endpoint = Interop.DigitalButlerEndpointList.DbfEndpointListGetNext(endpointList, Endpoint)))
                {
                    list.Add(new DbfEndpoint(Endpoint));
                }
                Log.Info(Definition.LogTag, String.Format("endpoint Count in List : {0}", list.Count));
                return list;
            }
        }
    }
}
