/*
 * Declares native calls that add and remove callbacks for activation and mode changes, taking each
 * callback as a raw function pointer. AOVSystemDataNotify turns managed delegates into these
 * pointers, so native code holds no managed reference to the delegate.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class AOVSystemDataNotifyApi
    {
        const string soFileName = "libcapi-aov-tv.so";

        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataNotifyRegisterAOVActivationCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RegisterAOVActivationCallback(IntPtr cb, IntPtr userData);

        /// <summary>
        /// Removal takes only the pointer, with no user data.
        /// </summary>
        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataNotifyUnRegisterAOVActivationCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool UnRegisterAOVActivationCallback(IntPtr cb);

        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataNotifyRegisterAOVModeCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RegisterAOVModeCallback(IntPtr cb, IntPtr userData);

        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataNotifyUnRegisterAOVModeCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool UnRegisterAOVModeCallback(IntPtr cb);
    }

}
