/*
 * Owns one native endpoint handle and turns each managed get or set into an interop call on it.
 * The handle comes from Create in the parameterless constructor or from Copy in the handle
 * constructor, and Destroy releases it either in Dispose or in the finalizer. Setters convert
 * string arguments with the StringSet helper before the call. String getters turn the returned
 * native pointer into a managed string with Marshal.PtrToStringAnsi, while int and bool getters
 * return the native value directly.
 */
using System;
using System.Runtime.InteropServices;
using Tizen;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Class EndpointImpl.
    /// </summary>
    internal class EndpointImpl : IDisposable
    {
        /// <summary>
        /// Whether this instance has been disposed.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Native endpoint handle owned by this instance, created or copied in the constructor and
        /// destroyed on Dispose or in the finalizer.
        /// </summary>
        private IntPtr endpoint = IntPtr.Zero;

        /// <summary>
        /// Initializes a new instance of the <see cref="EndpointImpl"/> class.
        /// </summary>
        internal EndpointImpl()
        {
            // Starts a fresh native endpoint; every later setter writes into this handle.
            endpoint = Create();
        }

        internal EndpointImpl(IntPtr endpointH)
        {
            // The handle returned by Copy is stored, not endpointH, so Destroy later acts on that
            // returned handle and never on endpointH itself.
            endpoint = Copy(endpointH);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="EndpointImpl"/> class.
        /// </summary>
        ~EndpointImpl()
        {
            // Releases the native handle, then Dispose(false) sets disposed. The disposing branch
            // is skipped because the finalizer runs on the finalizer thread.
            bool ret = Destroy();
            Dispose(false);
        }

        /// <summary>
        /// Releases this instance.
        /// </summary>
        public void Dispose()
        {
            // The native endpoint is released here, since suppressing finalization stops the
            // finalizer from running.
            if (!disposed)
            {
                Destroy();
            }

            // Marks the instance disposed. A second Dispose call finds disposed already true, so
            // it skips Destroy and Dispose(bool) returns at once.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sets the disposed flag only once, and later calls return at the first check. The
        /// disposing branch is empty because the only fields are the flag and a raw IntPtr, with no
        /// managed disposables to release.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Do not need to implement.
            }

            disposed = true;
        }

        internal IntPtr Create()
        {
            // Logs each creation and returns the new native handle.
            var ret = Interop3.SmartthingsEndpoint.Create();
            Logger.Info("Create()");

            return ret;
        }

        internal void SetDeviceName(string device_name)
        {
            Interop3.SmartthingsEndpoint.SetDeviceName(endpoint, SmartthingsUtilAPI.StringSet(device_name));
        }

        internal void SetDeviceType(string device_type)
        {
            Interop3.SmartthingsEndpoint.SetDeviceType(endpoint, SmartthingsUtilAPI.StringSet(device_type));
        }

        internal void SetSubDeviceType(string sub_device_type)
        {
            Interop3.SmartthingsEndpoint.SetSubDeviceType(endpoint, SmartthingsUtilAPI.StringSet(sub_device_type));
        }

        internal void SetDeviceId(string device_id)
        {
            Interop3.SmartthingsEndpoint.SetDeviceId(endpoint, SmartthingsUtilAPI.StringSet(device_id));
        }

        internal void SetServiceName(string service_name)
        {
            Interop3.SmartthingsEndpoint.SetServiceName(endpoint, SmartthingsUtilAPI.StringSet(service_name));
        }

        internal void SetInterfaceType(string interface_type)
        {
            Interop3.SmartthingsEndpoint.SetInterfaceType(endpoint, SmartthingsUtilAPI.StringSet(interface_type));
        }

        internal void SetInterfaceName(string interface_name)
        {
            Interop3.SmartthingsEndpoint.SetInterfaceName(endpoint, SmartthingsUtilAPI.StringSet(interface_name));
        }

        internal void SetAddress(string address)
        {
            Interop3.SmartthingsEndpoint.SetAddress(endpoint, SmartthingsUtilAPI.StringSet(address));
        }

        internal void SetExtraData(string key, string data)
        {
            Interop3.SmartthingsEndpoint.SetExtraData(endpoint, SmartthingsUtilAPI.StringSet(key), SmartthingsUtilAPI.StringSet(data));
        }

        internal void SetExtraDataInt(string key, int data)
        {
            Interop3.SmartthingsEndpoint.SetExtraDataInt(endpoint, SmartthingsUtilAPI.StringSet(key), data);
        }

        internal void SetExtraDataBool(string key, bool data)
        {
            Interop3.SmartthingsEndpoint.SetExtraDataBool(endpoint, SmartthingsUtilAPI.StringSet(key), data);
        }

        internal string GetDeviceName()
        {
            // PtrToStringAnsi copies the native bytes up to the first null into a managed string
            // and returns null when the native getter gives a null pointer. The other string
            // getters below work the same way.
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetDeviceName(endpoint));
            return ret;
        }

        internal string GetDeviceType()
        {
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetDeviceType(endpoint));
            return ret;
        }

        internal string GetSubDeviceType()
        {
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetSubDeviceType(endpoint));
            return ret;
        }

        internal string GetDeviceId()
        {
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetDeviceId(endpoint));
            return ret;
        }

        internal string GetServiceName()
        {
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetServiceName(endpoint));
            return ret;
        }

        internal string GetInterfaceType()
        {
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetInterfaceType(endpoint));
            return ret;
        }

        internal string GetInterfaceName()
        {
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetInterfaceName(endpoint));
            return ret;
        }

        internal string GetAddress()
        {
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetAddress(endpoint));
            return ret;
        }

        internal string GetExtraData(string key)
        {
            // The key is converted with StringSet exactly as in SetExtraData, so reads and writes
            // use the same key form.
            var ret = Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetExtraData(endpoint, SmartthingsUtilAPI.StringSet(key)));
            return ret;
        }

        internal int GetExtraDataInt(string key)
        {
            // Int and bool values come back by value with no string marshaling, so whatever the
            // native call returns for the key is passed straight to the caller.
            var ret = Interop3.SmartthingsEndpoint.GetExtraDataInt(endpoint, SmartthingsUtilAPI.StringSet(key));
            return ret;
        }

        internal bool GetExtraDataBool(string key)
        {
            var ret = Interop3.SmartthingsEndpoint.GetExtraDataBool(endpoint, SmartthingsUtilAPI.StringSet(key));
            return ret;
        }

        internal IntPtr Copy(IntPtr endpointH)
        {
            var ret = Interop3.SmartthingsEndpoint.Copy(endpointH);
            return ret;
        }

        internal bool Destroy()
        {
            var ret = Interop3.SmartthingsEndpoint.Destroy(endpoint);
            // Maps the native result to a bool: true only for Error.None, false for any other
            // error code.
            return ret == Error.None ? true : false;
        }

        internal IntPtr GetHandle()
        {
            // Hands out the handle without giving up ownership; Destroy still runs on it at
            // Dispose or finalization.
            return endpoint;
        }
    }
}
