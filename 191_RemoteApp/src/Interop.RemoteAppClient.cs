/*
 * P/Invoke bindings to the native RemoteApp TV client library, around one opaque handle. Create
 * makes the handle and Init prepares it. The handle is then used for profile reads, broadcast
 * discovery, connecting and callback registration, and is closed with Deinit followed by Release.
 * Native events reach managed code through three delegate types, each handed back the userData
 * pointer given at registration.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// Every DllImport below binds to this absolute library path, so a missing library surfaces
        /// as DllNotFoundException at the first call.
        /// </summary>
        internal const string RemoteAppClient = "/usr/lib/libcapi-remoteapp-tv.so";
    }

    internal static partial class RemoteAppClient
    {
        /// <summary>
        /// Zero is success and every failure is negative, so callers compare against SUCCESS.
        /// </summary>
        internal enum ErrorCode
        {
            SUCCESS = 0, //! Successful case.
            GENERIC_ERROR = -1, //! Generic error.
            NULLPTR = -2, //! Pointer is null.
            INTERNAL_ERROR = -3, //! Internal error.
            OUT_OF_MEMORY = -4, //! Out of memory.
            BAD_PARAMETER = -5, //! Invalid parameter.
            NOT_IMPLEMENTED_YET = -6, //! Not implemented yet.
            ITEM_NOT_FOUND = -7, //! Item is not found.
            NO_CONNECTION = -8, //! No connection.
        };
        /// <summary>
        /// Client casts this straight to the public enum of the same name, so the numeric values
        /// must stay identical in both.
        /// </summary>
        internal enum IncompletedConnectionReason
        {
            CONNECTION_CANCELLED = 0, //!< Host cancelled the connection
            CONNECTION_FAILED = -1 //!< Host rejected the connection
        };
        /// <summary>
        /// Cast directly to the public HostOnlinePresenceStatus, so the values must match it.
        /// </summary>
        internal enum HostOnlinePresenceStatus
        {
            HOST_OFFLINE = 0, //!< Host offline
            HOST_ONLINE = 1 //!< Host online
        };
        /// <summary>
        /// A zero return means creation failed and no other call may use it.
        /// </summary>
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_create")]
        internal static extern IntPtr Create();
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_release")]
        internal static extern void Release(IntPtr handle);
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_init")]
        internal static extern ErrorCode Init(IntPtr handle);
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_deinit")]
        internal static extern void Deinit(IntPtr handle);
        /// <summary>
        /// Returns an int rather than ErrorCode; History treats only negative values as errors and
        /// walks the output as a zero-terminated array of profile pointers.
        /// </summary>
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_read_profiles")]
        internal static extern int ReadProfiles(IntPtr handle, out IntPtr profiles);
        /// <summary>
        /// Takes the caller's variable by reference and receives the array filled by ReadProfiles.
        /// </summary>
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_profiles_free")]
        internal static extern void FreeProfiles(out IntPtr profiles);
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_remove_profile")]
        internal static extern ErrorCode RemoveProfile(IntPtr handle, int id);
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_start_broadcast")]
        internal static extern ErrorCode StartBroadcast(IntPtr handle, bool checkOnline);
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_stop_broadcast")]
        internal static extern ErrorCode StopBroadcast(IntPtr handle);
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_connect")]
        internal static extern ErrorCode Connect(IntPtr handle, int id);
        /// <summary>
        /// Passing null as cb unregisters the callback, as dispose does. While a delegate is
        /// registered, the caller must keep it referenced, which Client does in fields, or the
        /// collector may free it under native code.
        /// </summary>
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_set_found_callback")]
        internal static extern ErrorCode SetFoundCallback(IntPtr handle, OnFound cb, IntPtr userData);
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_set_incompleted_conn_callback")]
        internal static extern ErrorCode SetIncompletedConnectionCallback(IntPtr handle, OnIncompletedConnection cb, IntPtr userData);
        [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_set_host_online_presence_callback")]
        internal static extern ErrorCode SetHostOnlinePresenceChangedCallback(IntPtr handle, OnHostOnlinePresenceChanged cb, IntPtr userData);

        /// <summary>
        /// Invoked from native code. The profile pointer is read at once into a managed Profile.
        /// </summary>
        internal delegate void OnFound(int id, IntPtr profile, IntPtr userData);
        internal delegate void OnIncompletedConnection(IncompletedConnectionReason reason, IntPtr userData);
        internal delegate void OnHostOnlinePresenceChanged(int id, HostOnlinePresenceStatus status, IntPtr userData);

        internal static partial class Profile
        {
            [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_profile_get_id")]
            internal static extern int GetId(IntPtr profile);
            /// <summary>
            /// Returns a pointer to a C string that Profile converts with PtrToStringAnsi.
            /// </summary>
            [DllImport(Libraries.RemoteAppClient, EntryPoint = "remoteapp_profile_get_pc_name")]
            internal static extern IntPtr GetPCName(IntPtr profile);
        }
    }
}
