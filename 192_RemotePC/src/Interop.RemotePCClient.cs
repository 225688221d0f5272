/*
 * Declares the native entry points and struct layout for a remote PC profile storage library. A
 * caller creates a storage handle, reads an array of Profile structs from it, removes profiles by
 * name, and frees both the array and the handle through their matching release calls.
 */
using System;
using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Libraries
    {
        internal const string RemotePCClient = "/usr/lib/libcapi-remember-me-sorage.so";
    }

    internal static class RemotePCClient
    {
        internal enum Protocol
        {
            RDP = 1,
            VNC = 2
        }

        /// <summary>
        /// The field order and types must match the native struct, because the array is read
        /// element by element with this layout.
        /// </summary>
        internal struct Profile
        {
            public IntPtr name;
            public IntPtr host;
            public IntPtr user;
            public Protocol protocol;
        }

        [DllImport(Libraries.RemotePCClient, EntryPoint = "remotepc_create_storage")]
        internal static extern IntPtr Create();

        [DllImport(Libraries.RemotePCClient, EntryPoint = "remotepc_remove_storage")]
        internal static extern void Release(IntPtr storage);

        [DllImport(Libraries.RemotePCClient, EntryPoint = "remotepc_remove_profile")]
        internal static extern bool RemoveProfile(IntPtr storage, string profilename);

        /// <summary>
        /// Returns the element count and sets profiles to the start of a contiguous native array,
        /// which must be freed with ReleaseProfiles using that same count.
        /// </summary>
        [DllImport(Libraries.RemotePCClient, EntryPoint = "remotepc_get_profiles")]
        internal static extern UIntPtr GetProfiles(IntPtr storage, out IntPtr profiles);

        [DllImport(Libraries.RemotePCClient, EntryPoint = "remotepc_release_profiles")]
        internal static extern void ReleaseProfiles(IntPtr profiles, UIntPtr size);
    }
}
