/*
 * Keeps per-service native state for endpoints and sessions and turns endpoint-list updates into a
 * DeviceListReady event. ServiceManager maps each service name to a nested Service, which it
 * creates on first use and subscribes to; the manager then re-raises that Service's event.
 * UpdateEndpointList walks a native endpoint list, stores each endpoint by device id and records
 * the device as waiting under that list handle. UpdateSession keeps the session table current, and
 * on disconnect or time-out it clears the device from the waiting list. Once no device of a list
 * is left waiting, the Service raises the event with the list converted to DbfEndpoint objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen;

namespace Tizen.TV.GarvoTix
{
    internal sealed class ServiceManager
    {
        /// <summary>
        /// Guarded by serviceDictLock; the code here only adds entries and never removes them.
        /// </summary>
        private Dictionary<string, Service> serviceDict = new Dictionary<string, Service>();
        private object serviceDictLock = new object();

        /// <summary>
        /// Raised with the DeviceListArgs that a Service builds; the sender is the ServiceManager,
        /// not the Service.
        /// </summary>
        internal event EventHandler<DeviceListArgs> DeviceListReadyEventHandler;

        /// <summary>
        /// Visits every endpoint of the list in native order, with GetFirst and then GetNext until
        /// Zero. Each endpoint is registered under its device id together with endpointListH, so
        /// each device joins that list's waiting set.
        /// </summary>
        internal void UpdateEndpointList(IntPtr clientPtr, string serviceName, IntPtr endpointListH)
        {
            Log.Info(Definition.LogTag, "serviceName:" + serviceName);
            IntPtr endpointPtr = Interop.DigitalButlerEndpointList.DbfEndpointListGetFirst(endpointListH);

            if (endpointPtr != IntPtr.Zero)
            {
                string deviceId = RetrieveDeviceIdFromEndpoint(endpointPtr);

                UpdateEndpoint(clientPtr, deviceId, serviceName, endpointPtr, endpointListH);
            }

            while ((endpointPtr = Interop.DigitalButlerEndpointList.DbfEndpointListGetNext(endpointListH, endpointPtr)) != IntPtr.Zero)
            {
                string deviceId = RetrieveDeviceIdFromEndpoint(endpointPtr);

                UpdateEndpoint(clientPtr, deviceId, serviceName, endpointPtr, endpointListH);
            }
        }

        internal void UpdateEndpoint(IntPtr clientPtr, string deviceId, string serviceName, IntPtr endpointH, IntPtr endpointListH)
        {
            GetService(serviceName).UpdateEndpoint(clientPtr, deviceId, endpointH, endpointListH);
        }

        /// <summary>
        /// This overload takes no list: it replaces the stored endpoint but adds nothing to any
        /// waiting set, so it never contributes to a DeviceListReady event.
        /// </summary>
        internal void UpdateEndpoint(IntPtr clientPtr, string deviceId, string serviceName, IntPtr endpointH)
        {
            GetService(serviceName).UpdateEndpoint(clientPtr, deviceId, endpointH);
        }

        /// <summary>
        /// The service name and device id are read from the endpoint itself, so an endpoint whose
        /// native getters return Zero is filed under String.Empty.
        /// </summary>
        internal void UpdateSession(IntPtr clientPtr, IntPtr endpointPtr, IntPtr sessionPtr, DbfSessionStatus sessionStatus, IntPtr endpointListPtr)
        {
            string serviceName = RetrieveServiceNameFromEndpoint(endpointPtr);
            string deviceId = RetrieveDeviceIdFromEndpoint(endpointPtr);
            Log.Error(Definition.LogTag, $"serviceName:{serviceName}, deviceId:{deviceId}, endpointList:{endpointListPtr}");

            Service service = GetService(serviceName);
            // Only disconnect and time-out release a device from its list's waiting set. CONNECTED
            // just records the session, and other statuses change nothing beyond creating the
            // Service when the name is new.
            if (sessionStatus == DbfSessionStatus.DBF_SESSION_STATUS_DISCONNECTED ||
              sessionStatus == DbfSessionStatus.DBF_SESSION_STATUS_CONNECTION_TIME_OUT)
            {
                service.HandleWaitingConnected(clientPtr, deviceId, endpointPtr, endpointListPtr);
                // Only the session that ended is dropped, not a newer one stored since.
                if (service.GetSession(deviceId) == sessionPtr)
                {
                    service.UpdateSession(clientPtr, deviceId, IntPtr.Zero);
                }
            }
            if (sessionStatus == DbfSessionStatus.DBF_SESSION_STATUS_CONNECTED)
            {
                service.UpdateSession(clientPtr, deviceId, sessionPtr);
            }
        }

        /// <summary>
        /// Checks ContainsService first, so a lookup for an unknown service returns Zero without
        /// adding an empty Service entry. The other methods here go through GetService and would
        /// add one.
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

        internal void SetServiceSession(IntPtr client, string serviceName, IntPtr serviceSession)
        {
            GetService(serviceName).ServiceSession = serviceSession;
            Log.Info(Definition.LogTag, "serviceSession added for " + serviceName);
        }

        /// <summary>
        /// Creates the Service as a side effect when the name is new, and in that case returns
        /// Zero.
        /// </summary>
        internal IntPtr GetServiceSession(IntPtr client, string serviceName)
        {
            return GetService(serviceName).ServiceSession;
        }

        /// <summary>
        /// Returns String.Empty, not null, when the native getter yields Zero; otherwise it copies
        /// the ANSI string.
        /// </summary>
        internal static string RetrieveServiceNameFromEndpoint(IntPtr endpointPtr)
        {
            string serviceName = String.Empty;
            IntPtr ptr = Interop.DigitalButlerEndpoint.DbfEndpointGetServiceName(endpointPtr);
            if (ptr == IntPtr.Zero)
            {
                Log.Error(Definition.LogTag, "service name null!");
                return serviceName;
            }

            serviceName = Marshal.PtrToStringAnsi(ptr);
            return serviceName;
        }

        internal static string RetrieveDeviceIdFromEndpoint(IntPtr endpoint)
        {
            IntPtr deviceIdPtr = Interop.DigitalButlerEndpoint.DbfEndpointGetDeviceId(endpoint);
            if (IntPtr.Zero == deviceIdPtr)
            {
                Log.Error(Definition.LogTag, "device id null!");
                return String.Empty;
            }

            return Marshal.PtrToStringAnsi(deviceIdPtr);
        }
        /// <summary>
        /// Re-raises a Service's event with this manager as the sender; it is subscribed in
        /// GetService when the Service is created.
        /// </summary>
        private void OnDeviceListReady(object sender, DeviceListArgs args)
        {
            Log.Error(Definition.LogTag, "OnDeviceListReady in ServiceManager");
            DeviceListReadyEventHandler?.Invoke(this, args);
        }

        /// <summary>
        /// Gets or creates under serviceDictLock, so two threads asking for the same new name share
        /// one Service and subscribe the manager to it only once.
        /// </summary>
        private Service GetService(string serviceName)
        {
            lock (serviceDictLock)
            {
                Service service = null;
                if (serviceDict.ContainsKey(serviceName))
                {
                    service = serviceDict[serviceName];
                }
                else
                {
                    Log.Info(Definition.LogTag, "new service:" + serviceName);
                    service = new Service(serviceName);
                    service.DeviceListReadyEventHandler += OnDeviceListReady;
                    serviceDict[serviceName] = service;
                }

                return service;
            }
        }

        private void SetService(Service service)
        {
            lock (serviceDictLock)
            {
                serviceDict[service.ServiceName] = service;
            }
        }

        private bool ContainsService(string serviceName)
        {
            lock (serviceDictLock)
            {
                return serviceDict.ContainsKey(serviceName);
            }
        }

        /// <summary>
        /// Holds the state of one service. endpointDict keeps the current endpoint for each device
        /// id, and sessionDict the current session for each device id. endpointDictWaitingConnected
        /// keeps the device ids still outstanding for each endpoint list handle. Each dictionary
        /// has its own lock.
        /// </summary>
        internal class Service
        {
            private string serviceName = String.Empty;
            private Dictionary<string, IntPtr> endpointDict = new Dictionary<string, IntPtr>();
            private IntPtr serviceSession = IntPtr.Zero;
            private Dictionary<string, IntPtr> sessionDict = new Dictionary<string, IntPtr>();
            /// <summary>
            /// The key is the native endpoint list handle, and the value lists the device ids that
            /// have not yet disconnected or timed out. Duplicates are kept, so a device added twice
            /// must be released twice.
            /// </summary>
            private Dictionary<IntPtr, List<string>> endpointDictWaitingConnected = new Dictionary<IntPtr, List<string>>();
            private object endpointDictLock = new object();
            private object sessionDictLock = new object();
            private object waitingDictLock = new object();

            internal string ServiceName
            {
                get
                {
                    return serviceName;
                }
            }

            internal IntPtr ServiceSession
            {
                get
                {
                    return serviceSession;
                }
                set
                {
                    serviceSession = value;
                }

            }

            internal event EventHandler<DeviceListArgs> DeviceListReadyEventHandler;


            internal Service(string serviceName)
            {
                this.serviceName = serviceName;
            }

            /// <summary>
            /// Destroys the endpoint previously stored for the device, then stores the new one and
            /// adds the device to the list's waiting set.
            /// </summary>
            internal void UpdateEndpoint(IntPtr clientPtr, string deviceId, IntPtr endpointPtr, IntPtr endpointListPtr)
            {
                TryDestroyOldEndpoint(deviceId);
                SetEndpoint(deviceId, endpointPtr);
                UpdateWaitingConnecedList(deviceId, endpointListPtr);
            }

            internal void UpdateEndpoint(IntPtr clientPtr, string deviceId, IntPtr endpointPtr)
            {
                TryDestroyOldEndpoint(deviceId);
                SetEndpoint(deviceId, endpointPtr);
            }

            internal void UpdateSession(IntPtr clientPtr, string deviceId, IntPtr sessionPtr)
            {
                lock (sessionDictLock)
                {
                    sessionDict[deviceId] = sessionPtr;
                    Log.Error(Definition.LogTag, "SessionPtr set for id:" + deviceId);
                }
            }

            /// <summary>
            /// Worked case: a list with devices A and B starts as waiting [A, B]. When A times out
            /// it becomes [B]. When B disconnects it becomes [], which raises DeviceListReady for
            /// that list and drops its entry. A Zero list, an unknown list or a device that is not
            /// waiting returns without change.
            /// </summary>
            internal void HandleWaitingConnected(IntPtr clientPtr, string deviceId, IntPtr endpointPtr, IntPtr endpointListPtr)
            {
                if (IntPtr.Zero == endpointListPtr)
                {
                    Log.Info(Definition.LogTag, "endpoint list == IntPtr.Zero return!");
                    return;
                }

                lock (waitingDictLock)
                {
                    bool containsKey = endpointDictWaitingConnected.ContainsKey(endpointListPtr);
                    if (!containsKey)
                    {
                        Log.Error(Definition.LogTag, $"endpointListPtr NOT found in endpointDictWaitingConnectedDict, key:{endpointListPtr}");
                        return;
                    }

                    List<string> list = endpointDictWaitingConnected[endpointListPtr];
                    bool contains = list.Contains(deviceId);
                    if (!contains)
                    {
                        Log.Error(Definition.LogTag, "deviceId not found in waitingDeviceList, deviceId:" + deviceId);
                        return;
                    }

                    bool isRemoved = list.Remove(deviceId);
                    Log.Error(Definition.LogTag, $"removed:{isRemoved}, deviceId:{deviceId}");

                    if (list.Count == 0)
                    {
                        // The event handlers run while waitingDictLock is held, before the entry
                        // is removed.
                        InvokeEndpointList(endpointListPtr);
                        endpointDictWaitingConnected.Remove(endpointListPtr);
                    }
                }
            }

            internal IntPtr GetSession(string deviceId)
            {
                lock (sessionDictLock)
                {
                    IntPtr session = IntPtr.Zero;
                    if (sessionDict.ContainsKey(deviceId))
                    {
                        session = sessionDict[deviceId];
                    }
                    return session;
                }
            }

            /// <summary>
            /// Only destroys the old endpoint; the caller overwrites the dictionary entry next with
            /// SetEndpoint.
            /// </summary>
            private void TryDestroyOldEndpoint(string deviceId)
            {
                lock (endpointDictLock)
                {
                    if (endpointDict.ContainsKey(deviceId))
                    {
                        IntPtr endpointPtr = endpointDict[deviceId];
                        DbfError ret = Interop.DigitalButlerEndpoint.DbfEndpointDestroy(endpointPtr);
                        Log.Info(Definition.LogTag, $"ep contained DbfEndpointDestroy() device_id:{deviceId}, err:{ret}");
                    }
                }
            }

            private void SetEndpoint(string deviceId, IntPtr endpoint)
            {
                lock (endpointDictLock)
                {
                    endpointDict[deviceId] = endpoint;
                    Log.Error(Definition.LogTag, "EndpointPtr set for id:" + deviceId);
                }
            }

            private void UpdateWaitingConnecedList(string deviceId, IntPtr endpointListPtr)
            {
                lock (waitingDictLock)
                {
                    // Creates the list the first time an endpoint list handle is seen and appends
                    // to it afterwards.
                    List<string> list = endpointDictWaitingConnected.ContainsKey(endpointListPtr) ?
                                        endpointDictWaitingConnected[endpointListPtr] : new List<string>();
                    list.Add(deviceId);
                    endpointDictWaitingConnected[endpointListPtr] = list;
                    Log.Error(Definition.LogTag, "waiting endpoint added:" + deviceId);
                }
            }

            private void InvokeEndpointList(IntPtr endpointList)
            {
                Log.Info(Definition.LogTag, "InvokeEndpointList !!!");
                DeviceListArgs args = new DeviceListArgs();

                args.ServiceName = serviceName;
                args.EndpointList = MakeDbfEndpointList(endpointList);
                args.Result = DbfEndpointDiscoveryResult.DBF_ENDPOINT_DISCOVERY_RESULT_DISCOVERED;

                DeviceListReadyEventHandler?.Invoke(this, args);
            }

            /// <summary>
            /// Wraps each endpoint handle of the list in a DbfEndpoint, in native order.
            /// </summary>
            private List<DbfEndpoint> MakeDbfEndpointList(IntPtr endpointList)
            {
                List<DbfEndpoint> list = new List<DbfEndpoint>();

                IntPtr endpointPtr = Interop.DigitalButlerEndpointList.DbfEndpointListGetFirst(endpointList);
                if (IntPtr.Zero != endpointPtr)
                {
                    list.Add(new DbfEndpoint(endpointPtr));
                }
                while (IntPtr.Zero != (endpointPtr = Interop.DigitalButlerEndpointList.DbfEndpointListGetNext(endpointList, endpointPtr)))
                {
                    list.Add(new DbfEndpoint(endpointPtr));
                }

                Log.Info(Definition.LogTag, $"endpoint Count in List : {list.Count}");
                return list;
            }
        }
    }
}
