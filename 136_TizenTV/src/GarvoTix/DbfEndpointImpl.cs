/*
 * Wraps one native endpoint handle and maps each setter and getter onto the matching native call,
 * with the stored handle as the first argument. Setters turn each managed string into the native
 * string form with DbfStringSet before the call. Getters read the returned native pointer back as
 * a managed string with PtrToStringAnsi. Nothing resets endpoint after DbfEndpointDestroy, so
 * every accessor has to be called before the object is disposed or finalized.
 */
using System;
using System.Runtime.InteropServices;
using Interop;
using Tizen;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// Owns exactly one native endpoint handle. Either constructor creates it, and Dispose or the
    /// finalizer releases it through DbfEndpointDestroy.
    /// </summary>
    internal class DbfEndpointImpl : IDisposable
    { 
        private bool _disposed = false;

        /// <summary>
        /// Stays zero until a constructor assigns it. It is the handle passed to every native
        /// endpoint call in this class and the one GetHandle returns.
        /// </summary>
        private IntPtr endpoint = IntPtr.Zero;

        internal DbfEndpointImpl()
        {
            // Creates a fresh native endpoint. This is the path the public parameterless
            // DbfEndpoint constructor takes.
            endpoint = this.DbfEndpointCreate();
        }

        internal DbfEndpointImpl(IntPtr endpointH)
        {
            // Keeps the handle that DbfEndpointCopy returns, not endpointH itself. The handle this
            // object later destroys is therefore the one that call returned.
            endpoint = DbfEndpointCopy(endpointH);
        }

        ~DbfEndpointImpl()
        {
            // The native endpoint is freed here when the GC finalizes an object that was not
            // disposed. A call to Dispose() frees it itself and suppresses finalization, so once
            // Dispose() has run, this destroy call never happens.
            bool ret = DbfEndpointDestroy();
            // The destroy result is only logged, because a finalizer has no caller to return it
            // to.
            Tizen.Log.Error(Definition.LogTag, $"DbfEndpointDestroy() : ret:{ret}");
            // Runs after the destroy above. Because disposing is false, it only sets _disposed.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running, since Dispose(true) has already destroyed the
            // native endpoint.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Keeps a second Dispose() call from destroying the same handle twice.
            if(_disposed)
            {
                return;
            }
            if(disposing)
            {
                // The bool result of the destroy is discarded on this path.
                DbfEndpointDestroy();
            }
            _disposed = true;
        }

        /// <summary>
        /// Returns the new handle instead of storing it. The constructor assigns the result to
        /// endpoint.
        /// </summary>
        internal IntPtr DbfEndpointCreate()
        {
            IntPtr endpoint = DigitalButlerEndpoint.DbfEndpointCreate();
            Log.Info(Definition.LogTag, "DbfEndpointCreate()");
            return endpoint;
        }

        internal void DbfEndpointSetDeviceName(string device_name)
        {
            // The setter returns nothing and no result is checked, so a failure in native code is
            // not reported to the caller.
            DigitalButlerEndpoint.DbfEndpointSetDeviceName(endpoint, DigitalButlerUtilAPI.DbfStringSet(device_name));
            Log.Info(Definition.LogTag, "DbfEndpointSetDeviceName():{device_name}");
        }

        internal void DbfEndpointSetDeviceType(string device_type)
        {
            DigitalButlerEndpoint.DbfEndpointSetDeviceType(endpoint, DigitalButlerUtilAPI.DbfStringSet(device_type));
            Log.Info(Definition.LogTag, "DbfEndpointSetDeviceType()");
        }

        internal void DbfEndpointSetSubDeviceType(string sub_device_type)
        {
            DigitalButlerEndpoint.DbfEndpointSetSubDeviceType(endpoint, DigitalButlerUtilAPI.DbfStringSet(sub_device_type));
            Log.Info(Definition.LogTag, "DbfEndpointSetSubDeviceType()");
        }

        internal void DbfEndpointSetDeviceId(string device_id)
        {
            DigitalButlerEndpoint.DbfEndpointSetDeviceId(endpoint, DigitalButlerUtilAPI.DbfStringSet(device_id));
            Log.Info(Definition.LogTag, "DbfEndpointSetDeviceId()");
        }

        internal void DbfEndpointSetServiceName(string service_name)
        {
            DigitalButlerEndpoint.DbfEndpointSetServiceName(endpoint, DigitalButlerUtilAPI.DbfStringSet(service_name));
            Log.Info(Definition.LogTag, "DbfEndpointSetServiceName()");
        }

        internal void DbfEndpointSetInterfaceType(string interface_type)
        {
            DigitalButlerEndpoint.DbfEndpointSetInterfaceType(endpoint, DigitalButlerUtilAPI.DbfStringSet(interface_type));
            Log.Info(Definition.LogTag, "DbfEndpointSetInterfaceType()");
        }

        internal void DbfEndpointSetInterfaceName(string interface_name)
        {
            DigitalButlerEndpoint.DbfEndpointSetInterfaceName(endpoint, DigitalButlerUtilAPI.DbfStringSet(interface_name));
            Log.Info(Definition.LogTag, "DbfEndpointSetInterfaceName()");
        }

        internal void DbfEndpointSetAddress(string address)
        {
            DigitalButlerEndpoint.DbfEndpointSetAddress(endpoint, DigitalButlerUtilAPI.DbfStringSet(address));
            Log.Info(Definition.LogTag, "DbfEndpointSetAddress()");
        }

        internal void DbfEndpointSetExtraData(string key, string data)
        {
            // Key and value are converted separately, each with its own DbfStringSet call.
            DigitalButlerEndpoint.DbfEndpointSetExtraData(endpoint, DigitalButlerUtilAPI.DbfStringSet(key), DigitalButlerUtilAPI.DbfStringSet(data));
            Log.Info(Definition.LogTag, "DbfEndpointSetExtraData()");
        }

        internal void DbfEndpointSetExtraDataInt(string key, int data)
        {
            // Only the key is converted. The int goes to native code unchanged.
            DigitalButlerEndpoint.DbfEndpointSetExtraDataInt(endpoint, DigitalButlerUtilAPI.DbfStringSet(key), data);
            Log.Info(Definition.LogTag, "DbfEndpointSetExtraDataInt()");
        }

        internal string DbfEndpointGetDeviceName()
        {
            var device_name = DigitalButlerEndpoint.DbfEndpointGetDeviceName(endpoint);
            // PtrToStringAnsi returns null for a zero pointer, which is how the getters produce
            // the null the public API documents.
            string ret = Marshal.PtrToStringAnsi(device_name);
            Log.Info(Definition.LogTag, "device name: " + ret);
            return ret;
        }

        internal string DbfEndpointGetDeviceType()
        {
            var device_type = DigitalButlerEndpoint.DbfEndpointGetDeviceType(endpoint);
            string ret = Marshal.PtrToStringAnsi(device_type);
            Log.Info(Definition.LogTag, "device type: " + ret);
            return ret;
        }

        internal string DbfEndpointGetSubDeviceType()
        {
            var sub_device_type = DigitalButlerEndpoint.DbfEndpointGetSubDeviceType(endpoint);
            string ret = Marshal.PtrToStringAnsi(sub_device_type);
            Log.Info(Definition.LogTag, "sub device type: " + ret);
            return ret;
        }

        internal string DbfEndpointGetDeviceId()
        {
            var device_id = DigitalButlerEndpoint.DbfEndpointGetDeviceId(endpoint);
            string ret = Marshal.PtrToStringAnsi(device_id);
            Log.Info(Definition.LogTag, "device id: " + ret);
            return ret;
        }

        internal string DbfEndpointGetServiceName()
        {
            var service_name = DigitalButlerEndpoint.DbfEndpointGetServiceName(endpoint);
            string ret = Marshal.PtrToStringAnsi(service_name);
            Log.Info(Definition.LogTag, "service name: " + ret);
            return ret;
        }

        internal string DbfEndpointGetInterfaceType()
        {
            var interface_type = DigitalButlerEndpoint.DbfEndpointGetInterfaceType(endpoint);
            string ret = Marshal.PtrToStringAnsi(interface_type);
            Log.Info(Definition.LogTag, "interface type: " + ret);
            return ret;
        }

        internal string DbfEndpointGetInterfaceName()
        {
            var interface_name = DigitalButlerEndpoint.DbfEndpointGetInterfaceName(endpoint);
            string ret = Marshal.PtrToStringAnsi(interface_name);
            Log.Info(Definition.LogTag, "interface name: " + ret);
            return ret;
        }

        internal string DbfEndpointGetAddress()
        {
            var address = DigitalButlerEndpoint.DbfEndpointGetAddress(endpoint);
            string ret = Marshal.PtrToStringAnsi(address);
            Log.Info(Definition.LogTag, "address: " + ret);
            return ret;
        }

        internal string DbfEndpointGetExtraData(string key)
        {
            // The key goes through DbfStringSet the same way as in the setters. A zero pointer
            // from native code comes back to the caller as null.
            var extra_data = DigitalButlerEndpoint.DbfEndpointGetExtraData(endpoint, DigitalButlerUtilAPI.DbfStringSet(key));
            string ret = Marshal.PtrToStringAnsi(extra_data);
            Log.Info(Definition.LogTag, "key:" + key + ", data:" + ret);
            return ret;
        }

        internal int DbfEndpointGetExtraDataInt(string key)
        {
            // No conversion or check is applied, so the caller gets whatever int the native call
            // returns.
            int data = DigitalButlerEndpoint.DbfEndpointGetExtraDataInt(endpoint, DigitalButlerUtilAPI.DbfStringSet(key));
            Log.Info(Definition.LogTag, $"key:{key}, data:{data}");
            return data;
        }

        internal IntPtr DbfEndpointCopy(IntPtr endpointH)
        {
            // Hands the copied handle back to the constructor, which stores it in endpoint.
            IntPtr endpoint = DigitalButlerEndpoint.DbfEndpointCopy(endpointH);
            Log.Info(Definition.LogTag, "DbfEndpointCopy() ");
            return endpoint;
        }

        internal bool DbfEndpointDestroy() //memory free
        {
            // Releases whatever handle endpoint holds at the time of the call. The result is true
            // only for DBF_ERROR_NONE.
            DbfError ret = DigitalButlerEndpoint.DbfEndpointDestroy(endpoint);
            Log.Info(Definition.LogTag, "DbfEndpointDestroy() ret " + ret.ToString());
            return ((ret == DbfError.DBF_ERROR_NONE) ? true : false);
        }

        internal IntPtr GetHandle()
        {
            // Returns the raw handle itself, so the caller shares the handle that this object
            // destroys on Dispose or finalization.
            return endpoint;
        }
    }
}
