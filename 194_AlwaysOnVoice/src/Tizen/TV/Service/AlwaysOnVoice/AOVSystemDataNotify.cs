/*
 * Subscribes managed code to always-on-voice activation changes (bool) and mode changes (int). It
 * turns a delegate into a native function pointer, hands it to the interop layer, and logs and
 * returns the native result.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.AlwaysOnVoice
{
    public delegate void BoolVconfCallback(bool value, IntPtr userData);
    public delegate void IntVconfCallback(int value, IntPtr userData);

    public class AOVSystemDataNotify
    {
        private const string Tag = "libaov-cs";

        public static bool RegisterAOVActivationCallback(BoolVconfCallback cb, IntPtr userData)
        {
            // A null cb throws here. The pointer does not keep cb alive, so the caller must hold
            // cb until it is unregistered.
            IntPtr cbPtr = Marshal.GetFunctionPointerForDelegate(cb);
            bool ret = Interop.AOVSystemDataNotifyApi.RegisterAOVActivationCallback(cbPtr, userData);
            Log.Info(Tag, "RegisterAOVActivationCallback : " + ret.ToString());
            return ret;
        }

        public static bool UnRegisterAOVActivationCallback(BoolVconfCallback cb)
        {
            // Pass the delegate instance that was registered, since only a pointer derived from it
            // reaches native code.
            IntPtr cbPtr = Marshal.GetFunctionPointerForDelegate(cb);
            bool ret = Interop.AOVSystemDataNotifyApi.UnRegisterAOVActivationCallback(cbPtr);
            Log.Info(Tag, "UnRegisterAOVActivationCallback : " + ret.ToString());
            return ret;
        }

        public static bool RegisterAOVModeCallback(IntVconfCallback cb, IntPtr userData)
        {
            IntPtr cbPtr = Marshal.GetFunctionPointerForDelegate(cb);
            bool ret = Interop.AOVSystemDataNotifyApi.RegisterAOVModeCallback(cbPtr, userData);
            Log.Info(Tag, "RegisterAOVModeCallback : " + ret.ToString());
            return ret;
        }

        public static bool UnRegisterAOVModeCallback(IntVconfCallback cb)
        {
            // Same rule: use the delegate given to RegisterAOVModeCallback.
            IntPtr cbPtr = Marshal.GetFunctionPointerForDelegate(cb);
            bool ret = Interop.AOVSystemDataNotifyApi.UnRegisterAOVModeCallback(cbPtr);
            Log.Info(Tag, "UnRegisterAOVModeCallback : " + ret.ToString());
            return ret;
        }
    }
}
