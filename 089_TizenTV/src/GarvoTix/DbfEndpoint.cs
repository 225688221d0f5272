using System;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// <para>The SmartThings API can be used to deal with the digital butler endpoint.</para>
    /// </summary>
    public class DbfEndpoint
    {
        /// <summary>
        /// Every public call is forwarded to this wrapper, which holds the native handle.
        /// </summary>
        private DbfEndpointImpl dbfEndpointImpl;

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DbfEndpoint"/> class.</para>
        /// </summary>
        public DbfEndpoint()
        {
            // Creates a new native endpoint.
            dbfEndpointImpl = new DbfEndpointImpl();
        }

        /// <summary>
        /// Used for handles coming from native code. The handle is copied, so the caller keeps
        /// ownership of its own handle.
        /// </summary>
        internal DbfEndpoint(IntPtr endpoint)
        {
            // The wrapper holds a copy of the handle, so changes made through this object do not
            // touch the handle passed in.
            dbfEndpointImpl = new DbfEndpointImpl(endpoint);
        }

        /// <summary>
        /// Destructor for Finalize.
        /// </summary>
        ~DbfEndpoint()
        {

        }

        /// <summary>
        /// Sets the device name of the endpoint.
        /// </summary>
        /// <param name="deviceName">Set device name</param>
        public void SetDeviceName(string deviceName)
        {
            // The setters return nothing, so a failed native set is not reported to the caller.
            dbfEndpointImpl.DbfEndpointSetDeviceName(deviceName);
        }

        /// <summary>
        /// Sets the device type of the endpoint.
        /// </summary>
        /// <param name="deviceType">Set device type</param>
        public void SetDeviceType(string deviceType)
        {
            dbfEndpointImpl.DbfEndpointSetDeviceType(deviceType);
        }

        /// <summary>
        /// Sets the sub-device type of the endpoint.
        /// </summary>
        /// <param name="subDeviceType">Set sub device type</param>
        public void SetSubDeviceType(string subDeviceType)
        {
            dbfEndpointImpl.DbfEndpointSetSubDeviceType(subDeviceType);
        }

        /// <summary>
        /// Sets the device ID of the endpoint.
        /// </summary>
        /// <param name="deviceId">Set device ID</param>
        public void SetDeviceId(string deviceId)
        {
            dbfEndpointImpl.DbfEndpointSetDeviceId(deviceId);
        }

        /// <summary>
        /// Sets the service name of the endpoint.
        /// </summary>
        /// <param name="serviceName">Set service name</param>
        public void SetServiceName(string serviceName)
        {
            dbfEndpointImpl.DbfEndpointSetServiceName(serviceName);
        }

        /// <summary>
        /// Sets the interface type of the endpoint.
        /// </summary>
        /// <param name="interfaceType">Set interface type</param>
        public void SetInterfaceType(string interfaceType)
        {
            dbfEndpointImpl.DbfEndpointSetInterfaceType(interfaceType);
        }

        /// <summary>
        /// Sets the interface name of the endpoint.
        /// </summary>
        /// <param name="interfaceName">Set interface name</param>
        public void SetInterfaceName(string interfaceName)
        {
            dbfEndpointImpl.DbfEndpointSetInterfaceName(interfaceName);
        }

        /// <summary>
        /// Sets the address of the endpoint.
        /// </summary>
        /// <param name="address">Set address</param>
        public void SetAddress(string address)
        {
            dbfEndpointImpl.DbfEndpointSetAddress(address);
        }

        /// <summary>
        /// Sets the extra data of the endpoint.
        /// </summary>
        /// <param name="key">Set extra data key</param>
        /// <param name="data">Set extra data</param>
        public void SetExtraData(string key, string data)
        {
            // A later call with the same key goes to the same native store; whether it overwrites
            // is decided on the native side.
            dbfEndpointImpl.DbfEndpointSetExtraData(key, data);
        }

        /// <summary>
        /// Sets the integer type extra data of the endpoint.
        /// </summary>
        /// <param name="key">Set extra data key</param>
        /// <param name="data">Set extra data</param>
        public void SetExtraDataInt(string key, int data)
        {
            dbfEndpointImpl.DbfEndpointSetExtraDataInt(key, data);
        }

        /// <summary>
        /// Gets the device name of the endpoint.
        /// </summary>
        public string GetDeviceName()
        {
            // The getters return null when the native side has no value.
            return dbfEndpointImpl.DbfEndpointGetDeviceName();
        }

        /// <summary>
        /// Gets the device type of the endpoint.
        /// </summary>
        public string GetDeviceType()
        {
            return dbfEndpointImpl.DbfEndpointGetDeviceType();
        }

        /// <summary>
        /// Gets the sub-device type of the endpoint.
        /// </summary>
        public string GetSubDeviceType()
        {
            return dbfEndpointImpl.DbfEndpointGetSubDeviceType();
        }

        /// <summary>
        /// Gets the device ID of the endpoint.
        /// </summary>
        public string GetDeviceId()
        {
            return dbfEndpointImpl.DbfEndpointGetDeviceId();
        }

        /// <summary>
        /// Gets the service name of the endpoint.
        /// </summary>
        public string GetServiceName()
        {
            return dbfEndpointImpl.DbfEndpointGetServiceName();
        }

        /// <summary>
        /// Gets the interface type of the endpoint.
        /// </summary>
        public string GetInterfaceType()
        {
            return dbfEndpointImpl.DbfEndpointGetInterfaceType();
        }

        /// <summary>
        /// Gets the interface name of the endpoint.
        /// </summary>
        public string GetInterfaceName()
        {
            return dbfEndpointImpl.DbfEndpointGetInterfaceName();
        }

        /// <summary>
        /// Gets the address of the endpoint.
        /// </summary>
        public string GetAddress()
        {
            return dbfEndpointImpl.DbfEndpointGetAddress();
        }

        /// <summary>
        /// Gets the extra data stored in the endpoint.
        /// </summary>
        /// <param name="key">Set extra data key</param>
        public string GetExtraData(string key)
        {
            return dbfEndpointImpl.DbfEndpointGetExtraData(key);
        }

        /// <summary>
        /// Gets the extra data stored in the endpoint as much as integer type.
        /// </summary>
        /// <param name="key">Set extra data key</param>
        public int GetExtraDataInt(string key)
        {
            // The native result is passed through unchanged; there is no separate success flag.
            return dbfEndpointImpl.DbfEndpointGetExtraDataInt(key);
        }

        /// <summary>
        /// Lets other wrappers in this library pass this endpoint to native calls.
        /// </summary>
        internal IntPtr GetHandle()
        {
            // The handle stays owned by the inner wrapper.
            return dbfEndpointImpl.GetHandle();
        }
    }
}
