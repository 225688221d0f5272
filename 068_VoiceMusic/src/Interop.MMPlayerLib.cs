/*
 * P/Invoke bindings to the Tizen native media player C API. player_create yields a handle that
 * every other call takes until player_destroy. Completion, interruption, error, buffering,
 * async-prepare and seek callbacks are registered as cdecl delegates with a user data pointer.
 * Every function returns an int that is 0 (TIZEN_ERROR_NONE) on success and otherwise one of the
 * negative codes declared here. The nested PlayerState is the native state enum and is separate
 * from VoiceMusic.Player.PlayerState.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static class MMPlayerLib
    {
        /// <summary>
        /// Base of the player error range. PLAYER_ERROR_CLASS is this base plus 32 (-26476544 + 32
        /// = -26476512), and PLAYER_CUSTOM_ERROR_CLASS is the base plus 4096 (-26472448).
        /// </summary>
        public const int TIZEN_ERROR_PLAYER = -26476544;

        /// <summary>
        /// Success value for the int results below; the other TIZEN_ERROR constants are negative
        /// and reappear with the same values in PlayerError.
        /// </summary>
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
        /// PlayerError members from SEEK_FAILED (-26476511) to NOT_SUPPORTED_SUBTITLE (-26476496)
        /// are this value plus 1 to plus 16.
        /// </summary>
        public const int PLAYER_ERROR_CLASS = -26476512;

        /// <summary>
        /// PlayerError members from AUDIO_CODEC_NOT_SUPPORTED (-26472447) to NETWORK_ERROR
        /// (-26472436) are this value plus 1 to plus 12.
        /// </summary>
        public const int PLAYER_CUSTOM_ERROR_CLASS = -26472448;

        /// <summary>
        /// Writes a new native handle into player. The garbage collector never frees it, so it
        /// stays valid for the other calls until player_destroy is called on it.
        /// </summary>
        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_create(out IntPtr player);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_destroy(IntPtr player);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_prepare(IntPtr player);

        /// <summary>
        /// Calls callback when preparation is done and passes data back to it. The delegate must
        /// stay referenced until that callback has run.
        /// </summary>
        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_prepare_async(IntPtr player, PreparedCallback callback, IntPtr data);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_unprepare(IntPtr player);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_streaming_cookie(IntPtr player, string cookie, int size);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_uri(IntPtr player, string uri);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_start(IntPtr player);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_stop(IntPtr player);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_pause(IntPtr player);

        /// <summary>
        /// The position is an int of milliseconds, so the greatest value is int.MaxValue ms, about
        /// 24.8 days; IMusicPlayer.Seek takes a long that has to be narrowed to fit. callback runs
        /// when the seek completes.
        /// </summary>
        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_play_position(IntPtr player, int millisecond, bool accurate, SeekCompletedCallback callback, IntPtr data);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_get_play_position(IntPtr player, out int millisecond);

        /// <summary>
        /// Fills the nested native PlayerState (0 to 4), not VoiceMusic.Player.PlayerState.
        /// </summary>
        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_get_state(IntPtr player, out PlayerState playerState);

        /// <summary>
        /// Each set_*_cb call registers one delegate with a user data pointer. The delegate must
        /// stay referenced from managed code while it is registered.
        /// </summary>
        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_completed_cb(IntPtr player, CompletedCallback callback, IntPtr data);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_interrupted_cb(IntPtr player, InterruptedCallback callback, IntPtr data);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_error_cb(IntPtr player, ErrorCallback callback, IntPtr data);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_set_buffering_cb(IntPtr player, BufferingCallback callback, IntPtr data);

        /// <summary>
        /// album_art points to size bytes of native memory that have to be copied out, e.g. with
        /// Marshal.Copy, before use.
        /// </summary>
        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_get_album_art(IntPtr player, out IntPtr album_art, out int size);

        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_get_duration(IntPtr player, out int duration);

        /// <summary>
        /// Same as player_get_duration, but the result goes into a long instead of an int.
        /// </summary>
        [DllImport(Libraries.MMPlayerApiLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int player_get_duration_ex(IntPtr player, out long duration);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BufferingCallback(int percent, IntPtr data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CompletedCallback(IntPtr data);

        /// <summary>
        /// A code that PlayerError does not declare still arrives, as a plain numeric enum value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ErrorCallback(PlayerError errorCode, IntPtr data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void InterruptedCallback(InterruptedCode interruptedCode, IntPtr data);

        /// <summary>
        /// Only the resource-conflict code (4) is declared; any other code arrives as an undeclared
        /// numeric value.
        /// </summary>
        public enum InterruptedCode
        {
            PLAYER_INTERRUPTED_BY_RESOURCE_CONFLICT = 4
        }

        public enum PlayerError
        {
            PLAYER_ERROR_NONE = 0,
            PLAYER_ERROR_OUT_OF_MEMORY = -12,
            PLAYER_ERROR_INVALID_PARAMETER = -22,
            PLAYER_ERROR_NO_SUCH_FILE = -2,
            PLAYER_ERROR_INVALID_OPERATION = -38,
            PLAYER_ERROR_FILE_NO_SPACE_ON_DEVICE = -28,
            PLAYER_ERROR_FEATURE_NOT_SUPPORTED_ON_DEVICE = -1073741822,
            PLAYER_ERROR_SEEK_FAILED = -26476511,
            PLAYER_ERROR_INVALID_STATE = -26476510,
            PLAYER_ERROR_NOT_SUPPORTED_FILE = -26476509,
            PLAYER_ERROR_INVALID_URI = -26476508,
            PLAYER_ERROR_SOUND_POLICY = -26476507,
            PLAYER_ERROR_CONNECTION_FAILED = -26476506,
            PLAYER_ERROR_VIDEO_CAPTURE_FAILED = -26476505,
            PLAYER_ERROR_DRM_EXPIRED = -26476504,
            PLAYER_ERROR_DRM_NO_LICENSE = -26476503,
            PLAYER_ERROR_DRM_FUTURE_USE = -26476502,
            PLAYER_ERROR_DRM_NOT_PERMITTED = -26476501,
            PLAYER_ERROR_RESOURCE_LIMIT = -26476500,
            PLAYER_ERROR_PERMISSION_DENIED = -13,
            PLAYER_ERROR_SERVICE_DISCONNECTED = -26476499,
            PLAYER_ERROR_BUFFER_SPACE = -105,
            PLAYER_ERROR_NOT_SUPPORTED_AUDIO_CODEC = -26476498,
            PLAYER_ERROR_NOT_SUPPORTED_VIDEO_CODEC = -26476497,
            PLAYER_ERROR_NOT_SUPPORTED_SUBTITLE = -26476496,
            PLAYER_ERROR_AUDIO_CODEC_NOT_SUPPORTED = -26472447,
            PLAYER_ERROR_VIDEO_CODEC_NOT_SUPPORTED = -26472446,
            PLAYER_ERROR_NO_AUTH = -26472445,
            PLAYER_ERROR_GENEREIC = -26472444,
            PLAYER_ERROR_DRM_INFO = -26472443,
            PLAYER_ERROR_SYNC_PLAY_NETWORK_EXCEPTION = -26472442,
            PLAYER_ERROR_SYNC_PLAY_SERVER_DOWN = -26472441,
            PLAYER_ERROR_NOT_SUPPORTED_FORMAT = -26472440,
            PLAYER_ERROR_STREAMING_PLAYER = -26472439,
            PLAYER_ERROR_DTCP_FSK = -26472438,
            PLAYER_ERROR_PRE_LOADING_TIME_OUT = -26472437,
            PLAYER_ERROR_NETWORK_ERROR = -26472436
        }

        public enum PlayerState
        {
            PLAYER_STATE_NONE = 0,
            PLAYER_STATE_IDLE = 1,
            PLAYER_STATE_READY = 2,
            PLAYER_STATE_PLAYING = 3,
            PLAYER_STATE_PAUSED = 4
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void PreparedCallback(IntPtr data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SeekCompletedCallback(IntPtr data);
    }
}
