/*
 * Declares the raw P/Invoke entry points into the TV always-on-voice C library. They read and
 * write the level and mode, and query activation and channel-change state. The public
 * AOVSystemData wrappers call these and log each result.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class AOVSystemDataApi
    {
        const string soFileName = "libcapi-aov-tv.so";

        /// <summary>
        /// Each import loads the library by its absolute path. Bool results and arguments use the
        /// default four-byte BOOL marshaling.
        /// </summary>
        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataGetAOVLevel", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetAOVLevel();

        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataSetAOVLevel", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetAOVLevel(int level);

        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataSetAOVMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetAOVMode(String appId, bool aovMode);

        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataGetAOVMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetAOVMode();

        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataIsAOVActivated", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsAOVActivated();

        [DllImport("/usr/lib/libcapi-aov-tv.so", EntryPoint = "AOVSystemDataIsOnGoingToChangeChannel", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsOnGoingToChangeChannel();
    }
}
