using System;
using static Tizen.Log;

// All DBF APIs are contained in the Tizen.TV.SmartThings namespace
namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// Provides the functionality to manage peer devices to use D'Bus-like function.
    /// </summary>
    public class DbfClient
    {
        // This object is the implementation of Dbf Client family.
        private DbfClientImpl dbfClientImpl;

        /// <summary>
        /// DeviceList event handler
        /// </summary>
        public event EventHandler<DeviceListArgs> DeviceListEventHandler
        {
            // Handlers are stored on the implementation object, so subscribing works only after
            // the constructor has created it.
            add {
                dbfClientImpl.DeviceListEventHandler_ += value;
            }
            remove {
                dbfClientImpl.DeviceListEventHandler_ -= value;
            }
        }

        /// <summary>
        /// Device event handler
        /// </summary>
        public event EventHandler<DeviceArgs> DeviceEventHandler
        {
            add {
                dbfClientImpl.DeviceEventHandler_ += value;
            }
            remove {
                dbfClientImpl.DeviceEventHandler_ -= value;
            }
        }

        /// <summary>
        /// Notification event handler
        /// </summary>
        public event EventHandler<NotificationArgs> NotificationEventHandler
        {
            add {
                // Unlike the other handlers, this one is forwarded to a member with no trailing
                // underscore on the implementation.
                dbfClientImpl.NotificationEventHandler += value;
            }
            remove {
                dbfClientImpl.NotificationEventHandler -= value;
            }
        }

        /// <summary>
        /// ServiceNotification event handler
        /// </summary>
        public event EventHandler<ServiceNotificationArgs> ServiceNotificationEventHandler
        {
            add {
                dbfClientImpl.ServiceNotificationEventHandler_ += value;
            }
            remove {
                dbfClientImpl.ServiceNotificationEventHandler_ -= value;
            }
        }

        /// <summary>
        /// SetPropertyResult event handler
        /// </summary>
        public event EventHandler<PropertyResultArgs> SetPropertyResultEventHandler
        {
            add {
                dbfClientImpl.SetPropertyResultEventHandler_ += value;
            }
            remove {
                dbfClientImpl.SetPropertyResultEventHandler_ -= value;
            }
        }

        /// <summary>
        /// GetPropertyResult event handler
        /// </summary>
        public event EventHandler<PropertyResultArgs> GetPropertyResultEventHandler
        {
            add {
                dbfClientImpl.GetPropertyResultEventHandler_ += value;
            }
            remove {
                dbfClientImpl.GetPropertyResultEventHandler_ -= value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the DbfClient class.
        /// </summary>
        public DbfClient()
        {
            // The implementation is created once per client and every event accessor and call
            // forwards to it, so it must exist before any handler is attached.
            dbfClientImpl = new DbfClientImpl();
        }

        /// <summary>
        /// Destruct the DbfClient class.
        /// </summary>
        ~DbfClient()
        {
        }

        /// <summary>
        /// Create a DBF resource.
        /// To receive device data, the client must be created and pointed its reference with handler.
        /// If there is a problem, it does not operate normally.
        /// </summary>
        /// <param name="client_name">The client_name of client object creating DBF resource</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <privilege>
        /// N/A
        /// </privilege>
        /// <remarks>
        /// It should be executed once in an application.
        /// Multiple calls execute clean-up operations of previous DBF resource.
        /// </remarks>
        public bool Create(string client_name)
        {
            // The result of the implementation is returned as is; a failure shows up only as false
            // here, not as an exception.
            return dbfClientImpl.DbfClientCreate(client_name);
        }

        /// <summary>
        /// Start passive search.
        /// If D'Bus-like service complies peerId, it is passively searched without additional action.
        /// Activated services on the network resource would be informed to client in passive way.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Internal mechanism and details can be changed depends on network discovery mechanism.
        /// Result is given by DeviceListEvent.
        /// </remarks>
        public bool StartPassiveSearch(string serviceName)
        {
            // Matches are reported later through DeviceListEventHandler, so handlers should be
            // attached before the search starts.
            return dbfClientImpl.DbfClientStartPassiveSearch(serviceName);
        }

        /// <summary>
        /// Stop passive search.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Internal mechanism and details can be changed depends on network discovery mechanism.
        /// </remarks>
        public bool StopPassiveSearch(string serviceName)
        {
            return dbfClientImpl.DbfClientStopPassiveSearch(serviceName);
        }

        /// <summary>
        /// Start active search.
        /// Active search polls updated list of available D'Bus-like services during the timeout.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <param name="timeout">Timeout value for active search data</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Result is given by DeviceListEvent.
        /// </remarks>
        public bool StartActiveSearch(string serviceName, uint timeout)
        {
            // The timeout is passed unchanged; units and the meaning of zero are decided by the
            // implementation.
            return dbfClientImpl.DbfClientStartActiveSearch(serviceName, timeout);
        }

        /// <summary>
        /// Stop active search.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        public bool StopActiveSearch(string serviceName)
        {
            return dbfClientImpl.DbfClientStopActiveSearch(serviceName);
        }

        /// <summary>
        /// Start active search for all services.
        /// Active search polls updated list of available D'Bus-like services during the timeout.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <param name="timeout">Timeout value for active search data</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Result is given by DeviceListEvent.
        /// </remarks>
        public bool StartActiveSearchAll(string serviceName, uint timeout)
        {
            // The same shape as StartActiveSearch, but it calls the search-all path; results come
            // through the same device list event.
            return dbfClientImpl.DbfClientStartActiveSearchAll(serviceName, timeout);
        }

        /// <summary>
        /// Create a remote device object.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <param name="endpoint">The endpoint of the remote device</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// If there is a problem, it does not operate normally.
        /// </remarks>
        public bool AddDevice(string serviceName, DbfEndpoint endpoint)
        {
            // The endpoint is forwarded unchanged, and this layer does not check it for null.
            return dbfClientImpl.DbfClientAddDevice(serviceName, endpoint);
        }

        /// <summary>
        /// Subscribe a service that generate notification.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Notification can be received by DbfNotificationEvent.
        /// If there is a problem, it does not operate normally.
        /// </remarks>
        public bool SubscribeService(string serviceName)
        {
            // Service notifications are raised through the handlers registered on the
            // implementation, so those should be attached before subscribing.
            return dbfClientImpl.DbfClientSubscribeService(serviceName);
        }

        /// <summary>
        /// Get a property.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <param name="deviceId">The device id of remote device</param>
        /// <param name="propertyList">The property list to be acquired</param>
        /// <param name="timeout">Timeout value for get data</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Result is given by DbfGetPropertyResultEvent.
        /// </remarks>
        public bool GetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, int timeout)
        {
            // A negative timeout is clamped to 0 before the uint cast; without this, -1 would
            // become 4294967295 rather than zero.
            if(timeout < 0)
            {
                timeout = 0;
            }
            return dbfClientImpl.DbfClientGetProperty(serviceName, deviceId, propertyList, (uint)timeout);
        }

        /// <summary>
        /// Get a property.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <param name="deviceId">The device id of remote device</param>
        /// <param name="propertyList">The property list to be acquired</param>
        /// <param name="timeout">Timeout value for get data</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Result is given by DbfGetPropertyResultEvent.
        /// </remarks>
        public bool GetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, uint timeout)
        {
            // The uint overload skips clamping because a uint cannot be negative.
            return dbfClientImpl.DbfClientGetProperty(serviceName, deviceId, propertyList, timeout);
        }

        /// <summary>
        /// Set a property.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <param name="deviceId">The device id of remote device</param>
        /// <param name="propertyList">The property list to be set</param>
        /// <param name="timeout">Timeout value for set data</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Result is given by SetPropertyResultEvent.
        /// </remarks>
        public bool SetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, int timeout)
        {
            // Same clamp as GetProperty, so for example a timeout of -5 becomes 0 instead of
            // wrapping around.
            if(timeout < 0)
            {
                timeout = 0;
            }
            return dbfClientImpl.DbfClientSetProperty(serviceName, deviceId, propertyList, (uint)timeout);
        }

        /// <summary>
        /// Set a property.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <param name="deviceId">The device id of remote device</param>
        /// <param name="propertyList">The property list to be set</param>
        /// <param name="timeout">Timeout value for set data</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// Result is given by SetPropertyResultEvent.
        /// </remarks>
        public bool SetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, uint timeout)
        {
            // The result arrives later through SetPropertyResultEventHandler; the returned bool
            // reports only whether the request was issued.
            return dbfClientImpl.DbfClientSetProperty(serviceName, deviceId, propertyList, timeout);
        }

        /// <summary>
        /// Request a service route.
        /// If the request is valid peerId and serviceName, the route is auto-updated with peer.
        /// </summary>
        /// <param name="serviceName">The serviceName of service object</param>
        /// <param name="propertyList">Reserved parameter</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        public bool RequestService(string serviceName, DbfPropertyList propertyList)
        {
            // The property list is forwarded even though it is documented as reserved.
            return dbfClientImpl.DbfClientRequestService(serviceName, propertyList);
        }

        /// <summary>
        /// Destroy a DBF resource.
        /// All resources associated with DBF client such as event handler are deleted.
        /// </summary>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <remarks>
        /// DBF resource should destroy at termination of application.
        /// </remarks>
        public bool Destroy()
        {
            // The finalizer is empty, so resources are released only when Destroy is called
            // explicitly.
            return dbfClientImpl.DbfClientDestroy();
        }
    }
}
