/*
 * Wraps one native endpoint handle, either freshly created or copied from a handle passed in, and
 * forwards each setter and getter to the native endpoint functions on that handle. Strings going
 * in are converted with DbfStringSet, and strings coming out are read as ANSI text from the
 * returned pointer. Every call logs what it did. The handle is released through
 * DbfEndpointDestroy, either by Dispose or by the finalizer. GetHandle exposes the raw pointer to
 * the other wrappers.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvoTix
{
    class DbfEndpointImpl : IDisposable
    {
        bool _disposed = false;
        /// <summary>
        /// Native endpoint handle owned by this object. Every setter, getter and DbfEndpointDestroy
        /// passes it to the native layer as is.
        /// </summary>
        IntPtr endpoint = IntPtr.Zero;

        //Constructor.
        internal DbfEndpointImpl()
        {
            // Creates a fresh native endpoint that this object owns and later destroys.
            endpoint = DbfEndpointCreate();
        }

        internal DbfEndpointImpl(IntPtr endpointH)
        {
            // Stores the handle returned by the native copy, not endpointH itself, so the handle
            // passed in is never destroyed by this object.
            endpoint = DbfEndpointCopy(endpointH);
        }

        //Destructor.
        ~DbfEndpointImpl()
        {
            // The finalizer destroys the native handle when Dispose was not called; Dispose
            // suppresses this path.
            bool ret = DbfEndpointDestroy();
            Log.Error(Definition.LogTag, "DbfEndpointDestroy() : ret:" + ret);
            Dispose(false);
        }

        //Dispose.
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after Dispose(true) keeps the finalizer from calling
            // DbfEndpointDestroy a second time on the same handle.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Records that disposal happened and, when called from Dispose, releases the native
        /// handle; the flag is checked nowhere else in this class.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing) DbfEndpointDestroy();
            _disposed = true;
        }
        internal IntPtr DbfEndpointCreate()
        {
            IntPtr h = Interop.DigitalButlerEndpoint.DbfEndpointCreate();
            Log.Info(Definition.LogTag, "DbfEndpointCreate()");
            return h;
        }
        internal void DbfEndpointSetDeviceName(string device_name)
        {
            // DbfStringSet converts the managed string into the native string form before the
            // call. No result is returned to the caller.
            Interop.DigitalButlerEndpoint.DbfEndpointSetDeviceName(endpoint, DigitalButlerUtilAPI.DbfStringSet(device_name));
            // Only this setter logs the value it set; the other setters log just their own name.
            Log.Info(Definition.LogTag, $"DbfEndpointSetDeviceName():{device_name}");
        }
        internal void DbfEndpointSetDeviceType(string device_type)
        {
            Interop.DigitalButlerEndpoint.DbfEndpointSetDeviceType(endpoint, DigitalButlerUtilAPI.DbfStringSet(device_type));
            Log.Info(Definition.LogTag, "DbfEndpointSetDeviceType()");
        }
        internal void DbfEndpointSetSubDeviceType(string sub_device_type)
        {
            Interop.DigitalButlerEndpoint.DbfEndpointSetSubDeviceType(endpoint, DigitalButlerUtilAPI.DbfStringSet(sub_device_type));
            Log.Info(Definition.LogTag, "DbfEndpointSetSubDeviceType()");
        }
        internal void DbfEndpointSetDeviceId(string device_id)
        {
            Interop.DigitalButlerEndpoint.DbfEndpointSetDeviceId(endpoint, DigitalButlerUtilAPI.DbfStringSet(device_id));
            Log.Info(Definition.LogTag, "DbfEndpointSetDeviceId()");
        }
        internal void DbfEndpointSetServiceName(string service_name)
        {
            Interop.DigitalButlerEndpoint.DbfEndpointSetServiceName(endpoint, DigitalButlerUtilAPI.DbfStringSet(service_name));
            Log.Info(Definition.LogTag, "DbfEndpointSetServiceName()");
        }
        internal void DbfEndpointSetInterfaceType(string interface_type)
        {
            Interop.DigitalButlerEndpoint.DbfEndpointSetInterfaceType(endpoint, DigitalButlerUtilAPI.DbfStringSet(interface_type));
            Log.Info(Definition.LogTag, "DbfEndpointSetInterfaceType()");
        }
        internal void DbfEndpointSetInterfaceName(string interface_name)
        {
            Interop.DigitalButlerEndpoint.DbfEndpointSetInterfaceName(endpoint, DigitalButlerUtilAPI.DbfStringSet(interface_name));
            Log.Info(Definition.LogTag, "DbfEndpointSetInterfaceName()");
        }
        internal void DbfEndpointSetAddress(string address)
        {
            Interop.DigitalButlerEndpoint.DbfEndpointSetAddress(endpoint, DigitalButlerUtilAPI.DbfStringSet(address));
            Log.Info(Definition.LogTag, "DbfEndpointSetAddress()");
        }
        internal void DbfEndpointSetExtraData(string key, string data)
        {
            // Key and value are converted separately, so each becomes its own native string
            // argument.
            Interop.DigitalButlerEndpoint.DbfEndpointSetExtraData(endpoint, DigitalButlerUtilAPI.DbfStringSet(key), DigitalButlerUtilAPI.DbfStringSet(data));
            Log.Info(Definition.LogTag, "DbfEndpointSetExtraData()");
        }
        internal void DbfEndpointSetExtraDataInt(string key, int data)
        {
            // The integer is passed directly; only the key needs conversion.
            Interop.DigitalButlerEndpoint.DbfEndpointSetExtraDataInt(endpoint, DigitalButlerUtilAPI.DbfStringSet(key), data);
            Log.Info(Definition.LogTag, "DbfEndpointSetExtraDataInt()");
        }
        internal string DbfEndpointGetDeviceName()
        {
            // PtrToStringAnsi copies the native characters into a new managed string and returns
            // null for a null pointer. In that case the log line shows "device name: " with
            // nothing after it.
            string device_name = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetDeviceName(endpoint));
            Log.Info(Definition.LogTag, "device name: " + device_name);
            return device_name;
        }
        internal string DbfEndpointGetDeviceType()
        {
            string device_type = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetDeviceType(endpoint));
            Log.Info(Definition.LogTag, "device type: " + device_type);
            return device_type;
        }
        internal string DbfEndpointGetSubDeviceType()
        {
            string sub_device_type = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetSubDeviceType(endpoint));
            Log.Info(Definition.LogTag, "sub device type: " + sub_device_type);
            return sub_device_type;
        }
        internal string DbfEndpointGetDeviceId()
        {
            string device_id = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetDeviceId(endpoint));
            Log.Info(Definition.LogTag, "device id: " + device_id);
            return device_id;
        }
        internal string DbfEndpointGetServiceName()
        {
            string service_name = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetServiceName(endpoint));
            Log.Info(Definition.LogTag, "service name: " + service_name);
            return service_name;
        }
        internal string DbfEndpointGetInterfaceType()
        {
            string interface_type = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetInterfaceType(endpoint));
            Log.Info(Definition.LogTag, "interface type: " + interface_type);
            return interface_type;
        }
        internal string DbfEndpointGetInterfaceName()
        {
            string interface_name = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetInterfaceName(endpoint));
            Log.Info(Definition.LogTag, "interface name: " + interface_name);
            return interface_name;
        }
        internal string DbfEndpointGetAddress()
        {
            string address = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetAddress(endpoint));
            Log.Info(Definition.LogTag, "address: " + address);
            return address;
        }
        internal string DbfEndpointGetExtraData(string key)
        {
            // The key is converted the same way as a setter argument, and the returned pointer is
            // read like the other getters, so a null pointer from the native side becomes a null
            // string here.
            string data = Marshal.PtrToStringAnsi(Interop.DigitalButlerEndpoint.DbfEndpointGetExtraData(endpoint, DigitalButlerUtilAPI.DbfStringSet(key)));
            Log.Info(Definition.LogTag, "key:" + key + ", data:" + data);
            return data;
        }
        internal int DbfEndpointGetExtraDataInt(string key)
        {
            // The native int comes back directly; there is no separate success flag to check.
            int data = Interop.DigitalButlerEndpoint.DbfEndpointGetExtraDataInt(endpoint, DigitalButlerUtilAPI.DbfStringSet(key));
            Log.Info(Definition.LogTag, $"key:{key}, data:{data}");
            return data;
        }
        internal IntPtr DbfEndpointCopy(IntPtr endpointH)
        {
            // The new handle comes from the native copy; endpointH is only read and never stored.
            IntPtr h = Interop.DigitalButlerEndpoint.DbfEndpointCopy(endpointH);
            Log.Info(Definition.LogTag, "DbfEndpointCopy() ");
            return h;
        }
        internal bool DbfEndpointDestroy()
        {
            var res = Interop.DigitalButlerEndpoint.DbfEndpointDestroy(endpoint);
            Log.Info(Definition.LogTag, "DbfEndpointDestroy() ret " + res);
            // Returns true only for DBF_ERROR_NONE. The finalizer logs this bool, while Dispose
            // does not use it.
            return res != DbfError.DBF_ERROR_NONE ? false : true;
        }
        internal IntPtr GetHandle()
        {
            // Returns the stored handle itself, not a copy, so it refers to the same native
            // endpoint that Dispose or the finalizer will destroy.
            return endpoint;
        }
    }
}
