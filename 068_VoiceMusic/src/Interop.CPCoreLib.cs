/*
 * P/Invoke bindings to the native content-provider service library. One cdecl callback is
 * registered for response data, and the request functions cover provider selection, login, search,
 * browse, playable info, station tracks, playback reporting, play permission and teardown. Each
 * request returns a bool from native code, and response bytes arrive through the callback given to
 * setResponseCallback. The nested enums use the native numbering, which differs from the app's own
 * enums, so values must be translated rather than cast.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class CPCoreLib
    {
        /// <summary>
        /// The delegate passed here must stay referenced from managed code for as long as native
        /// code may call it. The marshaler does not keep it alive, and a collected delegate leaves
        /// native code holding a dangling function pointer.
        /// </summary>
        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setResponseCallback(ResponseDataCallBack callback);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_select_cp_service(CoreCPId cpId);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_get_authentication_status(CoreCPId cpId);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_perform_login(string username, string password);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_perform_logout();

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_search_cp_content(CoreCPContentType contentType, string query);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_get_playable_info(string mediaId);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_browse_cp_content(CoreCPContentType contentType, string mediaId);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_set_cp_data(CoreCPId cpId, string token);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_get_station_next_track_playable_info();

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_get_station_previous_track_playable_info();

        /// <summary>
        /// Takes a single string, whereas ICPCore.SendPlayBackStatus has start time, end time,
        /// duration and media ID. Those values therefore have to be combined into one string before
        /// this call.
        /// </summary>
        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_report_playback_status(string response);

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void corecp_perform_destroy();

        [DllImport(Libraries.CPCoreLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool corecp_get_cp_play_permission();

        /// <summary>
        /// data points to uSize bytes of native memory; managed code has to copy them out, for
        /// example with Marshal.Copy, before using them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ResponseDataCallBack(IntPtr data, uint uSize);

        internal enum CoreCPContentType
        {
            CONTENT_TYPE_INVALID = -1,
            CONTENT_TYPE_SONG = 0,
            CONTENT_TYPE_STATION,
            CONTENT_TYPE_ARTIST,
            CONTENT_TYPE_ALBUM,
            CONTENT_TYPE_ESALBUM
        }

        /// <summary>
        /// CP_ID_MELON is 0 here but 2 in CPId, and CP_ID_BUGS is 2 here but 4 there. CPId's
        /// Bluetooth, Spotify, Continuity and YouTube members have no counterpart here.
        /// </summary>
        internal enum CoreCPId
        {
            CP_ID_UNKNOWN = -1,
            CP_ID_MELON = 0,
            CP_ID_DEEZER,
            CP_ID_BUGS,
            CP_ID_MILK_MUSIC_RADIO
        }
    }
}
