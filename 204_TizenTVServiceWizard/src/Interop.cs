/*
 * Declares the P/Invoke bindings used to drive the native Tizen media player: its library path,
 * integer error codes, player states, callback delegate shapes and extern calls. Every extern
 * returns an int status that callers compare with TIZEN_ERROR_NONE or a PlayerError value.
 * player_create hands out an IntPtr handle, which each other call takes as its first argument and
 * which player_destroy releases. In the Tizen player API a handle is normally given a URI,
 * prepared, started, paused or stopped, then unprepared before it is destroyed.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

internal static class Interop
{
    /// <summary>
    /// Every DllImport below names this one constant, so the native library target is changed in a
    /// single place.
    /// </summary>
    internal static class Libraries
    {
        public const string MMPlayerAPI = "/usr/lib/libcapi-media-player.so.0";
    }

    internal static class MMPlayerAPI
    {
        /// <summary>
        /// Base for player-specific codes; its low 16 bits are zero, so OR-ing a small offset into
        /// it gives the same result as adding that offset.
        /// </summary>
        public const int TIZEN_ERROR_PLAYER = -0x01940000;

        public const int TIZEN_ERROR_NONE = 0;
        public const int TIZEN_ERROR_OUT_OF_MEMORY = -12;
        public const int TIZEN_ERROR_INVALID_PARAMETER = -22;
        public const int TIZEN_ERROR_NO_SUCH_FILE = -2;
        public const int TIZEN_ERROR_INVALID_OPERATION = -38;
        public const int TIZEN_ERROR_FILE_NO_SPACE_ON_DEVICE = -28;
        public const int TIZEN_ERROR_NOT_SUPPORTED = -1073741822;
        public const int TIZEN_ERROR_PERMISSION_DENIED = -13;
        public const int TIZEN_ERROR_BUFFER_SPACE = -105;
        /// <summary>
        /// PLAYER_ERROR_CLASS is the base plus 0x20. Each player-specific error below ORs a further
        /// offset into it, so SEEK_FAILED is the base plus 0x21 and RESOURCE_LIMIT is the base plus
        /// 0x2C.
        /// </summary>
        public const int PLAYER_ERROR_CLASS = TIZEN_ERROR_PLAYER | 0x20;
        /// <summary>
        /// Built the same way as PLAYER_ERROR_CLASS, giving the base plus 0x1000.
        /// </summary>
        public const int PLAYER_CUSTOM_ERROR_CLASS = TIZEN_ERROR_PLAYER | 0x1000;

        /// <summary>
        /// Generic failures reuse the shared codes above, so the int returned by any extern can be
        /// cast to this enum and matched against a member directly.
        /// </summary>
        public enum PlayerError : int
        {
            PLAYER_ERROR_NONE = TIZEN_ERROR_NONE,
            PLAYER_ERROR_OUT_OF_MEMORY = TIZEN_ERROR_OUT_OF_MEMORY,
            PLAYER_ERROR_INVALID_PARAMETER = TIZEN_ERROR_INVALID_PARAMETER,
            PLAYER_ERROR_NO_SUCH_FILE = TIZEN_ERROR_NO_SUCH_FILE,
            PLAYER_ERROR_INVALID_OPERATION = TIZEN_ERROR_INVALID_OPERATION,
            PLAYER_ERROR_FILE_NO_SPACE_ON_DEVICE = TIZEN_ERROR_FILE_NO_SPACE_ON_DEVICE,
            PLAYER_ERROR_FEATURE_NOT_SUPPORTED_ON_DEVICE = TIZEN_ERROR_NOT_SUPPORTED,
            PLAYER_ERROR_SEEK_FAILED = PLAYER_ERROR_CLASS | 0x01,
            PLAYER_ERROR_INVALID_STATE = PLAYER_ERROR_CLASS | 0x02,
            PLAYER_ERROR_NOT_SUPPORTED_FILE = PLAYER_ERROR_CLASS | 0x03,
            PLAYER_ERROR_INVALID_URI = PLAYER_ERROR_CLASS | 0x04,
            PLAYER_ERROR_SOUND_POLICY = PLAYER_ERROR_CLASS | 0x05,
            PLAYER_ERROR_CONNECTION_FAILED = PLAYER_ERROR_CLASS | 0x06,
            PLAYER_ERROR_VIDEO_CAPTURE_FAILED = PLAYER_ERROR_CLASS | 0x07,
            PLAYER_ERROR_DRM_EXPIRED = PLAYER_ERROR_CLASS | 0x08,
            PLAYER_ERROR_DRM_NO_LICENSE = PLAYER_ERROR_CLASS | 0x09,
            PLAYER_ERROR_DRM_FUTURE_USE = PLAYER_ERROR_CLASS | 0x0a,
            PLAYER_ERROR_DRM_NOT_PERMITTED = PLAYER_ERROR_CLASS | 0x0b,
            PLAYER_ERROR_RESOURCE_LIMIT = PLAYER_ERROR_CLASS | 0x0c,
            PLAYER_ERROR_PERMISSION_DENIED = TIZEN_ERROR_PERMISSION_DENIED
        };

        /// <summary>
        /// Members take the implicit values 0 to 4 in declaration order, and player_get_state's
        /// output is read through them. Reordering or inserting members would misread the native
        /// state.
        /// </summary>
        public enum PlayerState : int
        {
            PLAYER_STATE_NONE,
            PLAYER_STATE_IDLE,
            PLAYER_STATE_READY,
            PLAYER_STATE_PLAYING,
            PLAYER_STATE_PAUSED
        }

        /// <summary>
        /// Only one interrupt reason has a name here. Any other value that reaches
        /// InterruptedCallback still converts to this enum, but matches no member.
        /// </summary>
        public enum InterruptedCode : int
        {
            PLAYER_INTERRUPTED_BY_RESOURCE_CONFLICT = 4
        }

        /// <summary>
        /// Cdecl on each callback delegate matches the calling convention declared on the extern
        /// calls below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void PreparedCallback(IntPtr data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CompletedCallback(IntPtr data);

        /// <summary>
        /// Besides the user data pointer, this callback also receives the buffering progress as a
        /// percent.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BufferingCallback(int percent, IntPtr data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SeekCompletedCallback(IntPtr data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ErrorCallback(PlayerError errorCode, IntPtr data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void InterruptedCallback(InterruptedCode interruptedCode, IntPtr data);

        /// <summary>
        /// The new handle comes back through the out parameter and is only meaningful when the call
        /// returns TIZEN_ERROR_NONE.
        /// </summary>
        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_create(out IntPtr player);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_destroy(IntPtr player);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_prepare(IntPtr player);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_unprepare(IntPtr player);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_uri(IntPtr player, string uri);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_start(IntPtr player);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_stop(IntPtr player);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_pause(IntPtr player);

        /// <summary>
        /// The native side writes the current state into playerState, which is read through the
        /// PlayerState values above.
        /// </summary>
        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_get_state(IntPtr player, out PlayerState playerState);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_looping(IntPtr player, bool loopFlag);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_mute(IntPtr player, bool muteFlag);

        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_is_looping(IntPtr player, out bool loopFlag);

        /// <summary>
        /// The left and right channel volumes are set separately in one call.
        /// </summary>
        [DllImport(Libraries.MMPlayerAPI, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_volume(IntPtr player, float left, float right);
    }
}
