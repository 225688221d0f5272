using Tizen.TV.GarvoTix;
using System;
using Tizen.Applications;
using System.Collections.Generic;


namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// DbfClient Class contains method for Dbf Initizlized, Discover service and get and set sevice property.And also method for released.
    /// </summary>
    public class DbfClient
    {
        /// <summary>
        /// An event that receives a DbfClient Device List corresponding to the service name requested.
        /// </summary>
        public event EventHandler<DeviceListArgs> DeviceListEventHandler
        {
            // Subscriptions are forwarded to the implementation object, so the handlers live as
            // long as dbfClientImpl does rather than being stored on this class.
            add
            {
                dbfClientImpl.DeviceListEventHandler_ += value;
            }
            remove
            {
                dbfClientImpl.DeviceListEventHandler_ -= value;
            }
        }
        /// <summary>
        /// An event that receives a DbfClient Device corresponding to the service name requested.
        /// </summary>
        public event EventHandler<DeviceArgs> DeviceEventHandler
        {
            add
            {
                dbfClientImpl.DeviceEventHandler_ += value;
            }
            remove
            {
                dbfClientImpl.DeviceEventHandler_ -= value;
            }
        }
        /// <summary>
        /// An event that receives a DbfClient Service Notification corresponding to the service name requested.
        /// </summary>
        public event EventHandler<NotificationArgs> NotificationEventHandler
        {
            add
            {
                // This forwards to a member without the trailing underscore used by the other
                // events; both sides must be renamed together.
                dbfClientImpl.NotificationEventHandler += value;
            }
            remove
            {
                dbfClientImpl.NotificationEventHandler -= value;
            }
        }

        /// <summary>
        /// An event that receives a DbfClient Service Notification Event corresponding to the service name requested.
        /// </summary>
        public event EventHandler<ServiceNotificationArgs> ServiceNotificationEventHandler
        {
            add
            {
                dbfClientImpl.ServiceNotificationEventHandler_ += value;
            }
            remove
            {
                dbfClientImpl.ServiceNotificationEventHandler_ -= value;
            }
        }

        /// <summary>
        /// An event that receives a DbfClient Property Result Event (result for set) corresponding to the service name requested.
        /// </summary>
        public event EventHandler<PropertyResultArgs> SetPropertyResultEventHandler
        {
            // Set and get results are raised through separate events even though both carry
            // PropertyResultArgs, so a handler for one never sees the other's results.
            add
            {
                dbfClientImpl.SetPropertyResultEventHandler_ += value;
            }
            remove
            {
                dbfClientImpl.SetPropertyResultEventHandler_ -= value;
            }
        }

        /// <summary>
        /// An event that receives a DbfClient Property Result Event (result for get) corresponding to the service name requested.
        /// </summary>
        public event EventHandler<PropertyResultArgs> GetPropertyResultEventHandler
        {
            add
            {
                dbfClientImpl.GetPropertyResultEventHandler_ += value;
            }
            remove
            {
                dbfClientImpl.GetPropertyResultEventHandler_ -= value;
            }
        }

        /// <summary>
        /// Implementation of the DbfClient class  
        /// </summary>
        private DbfClientImpl dbfClientImpl = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbfClient"/> class.
        /// </summary>
        public DbfClient()
        {
            // The implementation is created eagerly, so event accessors can be used before Create
            // is called.
            dbfClientImpl = new DbfClientImpl();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~DbfClient()
        {
        }

        /// <summary>
        /// The method Create Dbf Client.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool Create(string client_name)
        {
            // Every public method returns the implementation's boolean unchanged, so false is the
            // only failure signal; no exception is raised at this layer.
            return dbfClientImpl.DbfClientCreate(client_name);
        }

        /// <summary>
        /// The method Passive Search for specific thing.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool StartPassiveSearch(string serviceName)
        {
            return dbfClientImpl.DbfClientStartPassiveSearch(serviceName);
        }

        /// <summary>
        /// The method Stop Passive Search for specific thing.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool StopPassiveSearch(string serviceName)
        {
            return dbfClientImpl.DbfClientStopPassiveSearch(serviceName);
        }
        /// <summary>
        /// The method Active Search for specific thing.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool StartActiveSearch(string serviceName, uint timeout)
        {
            // The timeout is unsigned here, so callers cannot pass a negative value, unlike
            // GetProperty and SetProperty.
            return dbfClientImpl.DbfClientStartActiveSearch(serviceName, timeout);
        }
        /// <summary>
        /// The method Stop Active Search for specific thing.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool StopActiveSearch(string serviceName)
        {
            return dbfClientImpl.DbfClientStopActiveSearch(serviceName);
        }

        /// <summary>
        /// The method Active Search for all of searchable service devices.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool StartActiveSearchAll(string serviceName, uint timeout)
        {
            return dbfClientImpl.DbfClientStartActiveSearchAll(serviceName, timeout);
        }

        /// <summary>
        /// The method Add device to subscribe service.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool AddDevice(string serviceName, DbfEndpoint endpoint)
        {
            return dbfClientImpl.DbfClientAddDevice(serviceName, endpoint);
        }

        /// <summary>
        /// The method Start to subscribe service for event.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool SubscribeService(string serviceName)
        {
            return dbfClientImpl.DbfClientSubscribeService(serviceName);
        }

        /// <summary>
        /// The method Get a value for function specific properties.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool GetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, int timeout)
        {
            // A negative timeout is clamped to 0 before the cast; without the clamp, -1 would wrap
            // to 4294967295 and become a very long wait.
            if (timeout < 0)
                timeout = 0;
            // After the clamp timeout is non-negative, so this cast keeps the value unchanged.
            return dbfClientImpl.DbfClientGetProperty(serviceName, deviceId, propertyList, (uint)timeout);
        }

        /// <summary>
        /// The method Get a value for function specific properties.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool GetProperty(string serviceName, string deviceId, DbfPropertyList propertyList, uint timeout)
        {
            // The uint overload skips the clamp and passes the value through as given.
            return dbfClientImpl.DbfClientGetProperty(serviceName, deviceId, propertyList, timeout);
        }


        /// <summary>
        /// The method Set a value for function specific properties.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool SetProperty(String serviceName, string deviceId, DbfPropertyList propertyList, int timeout)
        {
            // The same clamp as in GetProperty: a negative timeout is sent as 0 rather than as a
            // wrapped unsigned value.
            if (timeout < 0)
                timeout = 0;
            return dbfClientImpl.DbfClientSetProperty(serviceName, deviceId, propertyList, (uint)timeout);
        }

        /// <summary>
        /// The method Set a value for function specific properties.
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool SetProperty(String serviceName, string deviceId, DbfPropertyList propertyList, uint timeout)
        {
            // A caller passing an int literal resolves to the int overload, so only explicitly
            // unsigned arguments reach this one.
            return dbfClientImpl.DbfClientSetProperty(serviceName, deviceId, propertyList, timeout);
        }

        /// <summary>
        /// The method Request service to customized service device (e.g. IR service)
        /// </summary>
        /// <returns>To return a value for success</returns>
        public bool RequestService(string serviceName, DbfPropertyList propertyList)
        {
            // Unlike the property calls, this takes no device id and no timeout; the request goes
            // to the service as a whole.
            return dbfClientImpl.DbfClientRequestService(serviceName, propertyList);
        }

        /// <summary>
        /// The method Destroy Dbf
        /// </summary>
        /// <returns>The method Destroy Dbf</returns>
        public bool Destroy()
        {
            // The finalizer is empty, so Destroy is the only path shown that releases the
            // implementation's state; a client dropped without calling it is never destroyed
            // through this class.
            return dbfClientImpl.DbfClientDestroy();
        }
    }

}
