using System;
using Interop;
using Tizen;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// The Endpoint class.
    /// </summary>
    public class DbfEndpoint
    {
        /// <summary>
        /// All state lives in the wrapped DbfEndpointImpl, which owns the native handle. This class
        /// only forwards each call to it.
        /// </summary>
        private DbfEndpointImpl dbfEndpointImpl = null;

        /// <summary>
        ///	init dbf_endpoint instance
        /// </summary>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public DbfEndpoint()
        {
            // Asks the impl to create a fresh native endpoint, which every later setter and getter
            // on this object works on.
            dbfEndpointImpl = new DbfEndpointImpl();
        }

        /// <summary>
        /// Used inside the assembly when native code hands over an endpoint handle. The impl copies
        /// it, so this object works on its own copy and not on the handle that was passed in.
        /// </summary>
        internal DbfEndpoint(IntPtr endpoint)
        {
            dbfEndpointImpl = new DbfEndpointImpl(endpoint);
        }

        /// <summary>
        ///	deinit dbf_endpoint instance
        ///	deallocate memory
        /// </summary>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        ~DbfEndpoint()
        {
        }

        /// <summary>
        ///	Sets a device name.
        /// </summary>
        /// <param name="deviceName">device name to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetDeviceName(string deviceName)
        {
            // The managed string is wrapped by DbfStringSet in the impl before it crosses into
            // native code. The same holds for every string setter below.
            dbfEndpointImpl.DbfEndpointSetDeviceName(deviceName);
        }

        /// <summary>
        ///	Sets a device type.
        /// </summary>
        /// <param name="deviceType">device type to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetDeviceType(string deviceType)
        {
            dbfEndpointImpl.DbfEndpointSetDeviceType(deviceType);
        }

        /// <summary>
        ///	Sets a sub device type.
        /// </summary>
        /// <param name="subDeviceType">sub device type to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetSubDeviceType(string subDeviceType)
        {
            dbfEndpointImpl.DbfEndpointSetSubDeviceType(subDeviceType);
        }

        /// <summary>
        ///	Sets a device id.
        /// </summary>
        /// <param name="deviceId">device id to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetDeviceId(string deviceId)
        {
            dbfEndpointImpl.DbfEndpointSetDeviceId(deviceId);
        }

        /// <summary>
        ///	Sets a service name.
        /// </summary>
        /// <param name="serviceName">Service name to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetServiceName(string serviceName)
        {
            dbfEndpointImpl.DbfEndpointSetServiceName(serviceName);
        }

        /// <summary>
        ///	Sets an interface type.
        /// </summary>
        /// <param name="interfaceType">Interface type to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetInterfaceType(string interfaceType)
        {
            dbfEndpointImpl.DbfEndpointSetInterfaceType(interfaceType);
        }

        /// <summary>
        ///	Sets an interface name.
        /// </summary>
        /// <param name="interfaceName">Interface name to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetInterfaceName(string interfaceName)
        {
            dbfEndpointImpl.DbfEndpointSetInterfaceName(interfaceName);
        }

        /// <summary>
        ///	Sets a address.
        /// </summary>
        /// <param name="address">address to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetAddress(string address)
        {
            dbfEndpointImpl.DbfEndpointSetAddress(address);
        }

        /// <summary>
        ///	Sets extra data(String, String).
        /// </summary>
        /// <param name="key">extra data key</param>
        /// <param name="data">extra data</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetExtraData(string key, string data)
        {
            // Both the key and the value go through DbfStringSet before the native call.
            dbfEndpointImpl.DbfEndpointSetExtraData(key, data);
        }

        /// <summary>
        ///	Sets extra data(String, int).
        /// </summary>
        /// <param name="key">extra data key</param>
        /// <param name="data">extra data</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public void SetExtraDataInt(string key, int data)
        {
            // Only the key is converted. The int value is passed to native code unchanged.
            dbfEndpointImpl.DbfEndpointSetExtraDataInt(key, data);
        }

        /// <summary>
        ///	Gets a device name.
        /// </summary>
        /// <returns>Returns device name or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetDeviceName()
        {
            // The impl reads the native pointer as an ANSI string. A null pointer comes back as
            // null, which is the Null case the doc mentions.
            return dbfEndpointImpl.DbfEndpointGetDeviceName();
        }

        /// <summary>
        ///	Gets a device type.
        /// </summary>
        /// <returns>Returns device type or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetDeviceType()
        {
            return dbfEndpointImpl.DbfEndpointGetDeviceType();
        }

        /// <summary>
        ///	Gets a sub device type.
        /// </summary>
        /// <returns>Returns sub device type or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetSubDeviceType()
        {
            return dbfEndpointImpl.DbfEndpointGetSubDeviceType();
        }

        /// <summary>
        ///	Gets a device id.
        /// </summary>
        /// <returns>Returns device id or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetDeviceId()
        {
            return dbfEndpointImpl.DbfEndpointGetDeviceId();
        }

        /// <summary>
        ///	Gets a service name.
        /// </summary>
        /// <returns>Returns service name or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetServiceName()
        {
            return dbfEndpointImpl.DbfEndpointGetServiceName();
        }

        /// <summary>
        ///	Gets an interface type.
        /// </summary>
        /// <returns>Returns interface type or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetInterfaceType()
        {
            return dbfEndpointImpl.DbfEndpointGetInterfaceType();
        }

        /// <summary>
        ///	Gets an interface name.
        /// </summary>
        /// <returns>Returns interface name or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetInterfaceName()
        {
            return dbfEndpointImpl.DbfEndpointGetInterfaceName();
        }

        /// <summary>
        ///	Gets an address.
        /// </summary>
        /// <returns>Returns address or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetAddress()
        {

            // As with the other getters, a null native pointer becomes a null string here.
            return dbfEndpointImpl.DbfEndpointGetAddress();
        }

        /// <summary>
        ///	Gets extra data(String).
        /// </summary>
        /// <param name="key">extra data key</param>
        /// <returns>Returns extra data or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public string GetExtraData(string key)
        {
            // Returns null when the native call gives a null pointer for this key.
            return dbfEndpointImpl.DbfEndpointGetExtraData(key);
        }

        /// <summary>
        ///	Gets extra data(int).
        /// </summary>
        /// <param name="key">extra data key</param>
        /// <returns>Returns extra data or Null.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public int GetExtraDataInt(string key)
        {
            // The result is a plain int, so it can never be null. Whatever the native call returns
            // for an unknown key arrives here as a number.
            return dbfEndpointImpl.DbfEndpointGetExtraDataInt(key);
        }

        /// <summary>
        /// Exposes the raw native handle to other classes in this assembly. The handle belongs to
        /// the impl and is valid only while that impl has not been finalized.
        /// </summary>
        internal IntPtr GetHandle()
        {
            return dbfEndpointImpl.GetHandle();
        }
    }
}
