/*
 * Holds one native endpoint handle and turns each managed call into a call on
 * Interop3.SmartthingsEndpoint. String arguments pass through SmartthingsUtilAPI.StringSet, and
 * returned string pointers become managed strings through Marshal.PtrToStringAnsi. The handle
 * comes from Create in the default constructor or from Copy of a caller's handle. It is released
 * through Destroy, either by Dispose or by the finalizer, and the disposed flag together with
 * GC.SuppressFinalize keeps both paths from running on one object.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvaVel
{
    internal class EndpointImpl : IDisposable
    {
        /// <summary>
        /// Set only by Dispose(bool). Dispose() checks it before destroying, but the finalizer
        /// calls Destroy without checking it.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Assigned once in a constructor and not cleared after Destroy, so callers must not use
        /// the object after Dispose.
        /// </summary>
        private IntPtr endpoint = IntPtr.Zero;
        internal EndpointImpl()
        {
            endpoint = Create();
        }


        internal EndpointImpl(IntPtr endpointH)
        {
            // Stores the handle returned by Copy, not endpointH, so destroying this object acts on
            // the returned handle, and the caller stays responsible for its own.
            endpoint = Copy(endpointH);
        }


        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization. It
        /// destroys the handle first and then marks the object disposed.
        /// </summary>
        ~EndpointImpl()
        {
            Destroy();
            Dispose(false);
        }


        /// <summary>
        /// Destroys the native endpoint, since suppressing finalization stops the finalizer from
        /// running.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                Destroy();
            }

            // Dispose(true) sets the flag, so a second Dispose call skips Destroy.
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Only sets the flag once and ignores disposing. It frees nothing itself, so the native
        /// release happens only in the Destroy calls made by its two callers.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            disposed = true;
        }


        internal IntPtr Create()
        {
            // The native handle is returned as it is, and the log line is written after the call
            // whatever the call returned.
            IntPtr endpoint_h = Interop3.SmartthingsEndpoint.Create();
            Logger.Info("Create()");
            return endpoint_h;
        }


        /// <summary>
        /// Each setter returns nothing, so callers cannot learn from it whether the native set
        /// succeeded.
        /// </summary>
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


        /// <summary>
        /// The int and bool values go to native unconverted; only the key passes through StringSet.
        /// </summary>
        internal void SetExtraDataInt(string key, int data)
        {
            Interop3.SmartthingsEndpoint.SetExtraDataInt(endpoint, SmartthingsUtilAPI.StringSet(key), data);
        }


        internal void SetExtraDataBool(string key, bool data)
        {
            Interop3.SmartthingsEndpoint.SetExtraDataBool(endpoint, SmartthingsUtilAPI.StringSet(key), data);
        }


        /// <summary>
        /// PtrToStringAnsi reads the pointed-to bytes as ANSI text up to the first zero byte and
        /// turns a zero pointer into null.
        /// </summary>
        internal string GetDeviceName()
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetDeviceName(endpoint));
        }


        internal string GetDeviceType()
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetDeviceType(endpoint));
        }


        internal string GetSubDeviceType()
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetSubDeviceType(endpoint));
        }


        internal string GetDeviceId()
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetDeviceId(endpoint));
        }


        internal string GetServiceName()
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetServiceName(endpoint));
        }


        internal string GetInterfaceType()
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetInterfaceType(endpoint));
        }


        internal string GetInterfaceName()
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetInterfaceName(endpoint));
        }


        internal string GetAddress()
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetAddress(endpoint));
        }


        internal string GetExtraData(string key)
        {
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsEndpoint.GetExtraData(endpoint, SmartthingsUtilAPI.StringSet(key)));
        }


        /// <summary>
        /// The native int is returned directly, with no separate result that marks a missing key.
        /// </summary>
        internal int GetExtraDataInt(string key)
        {
            return Interop3.SmartthingsEndpoint.GetExtraDataInt(endpoint, SmartthingsUtilAPI.StringSet(key));
        }


        internal bool GetExtraDataBool(string key)
        {
            return Interop3.SmartthingsEndpoint.GetExtraDataBool(endpoint, SmartthingsUtilAPI.StringSet(key));
        }


        internal IntPtr Copy(IntPtr endpointH)
        {
            return Interop3.SmartthingsEndpoint.Copy(endpointH);
        }


        /// <summary>
        /// Reports success as true only when the native destroy returns Error.None; any
        /// other error code maps to false.
        /// </summary>
        internal bool Destroy()
        {
            // Both callers, Dispose and the finalizer, discard this result, so a failed destroy is
            // not reported.
            if(Interop3.SmartthingsEndpoint.Destroy(endpoint) != Error.None)
            {
               return false;
            }
            return true;
        }


        /// <summary>
        /// Hands out the pointer without giving up ownership. It remains valid only until Dispose
        /// or the finalizer destroys it.
        /// </summary>
        internal IntPtr GetHandle()
        {
            return endpoint;
        }
    }
}
