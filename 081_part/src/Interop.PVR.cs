using System;
using System.Runtime.InteropServices;
using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class PVR
    {
        /// <summary>
        /// Represents class that holds PVR handle
        /// </summary>
        internal sealed class SafePVRHandle : SafeHandle
        {
            /// <summary>
            /// Wraps an existing native PVR handle and takes ownership of it. Disposing or
            /// finalizing this instance calls media_pvr_destroy on the pointer, so pass only a
            /// pointer nothing else will destroy. The pvr pointer handed to MediaPvrCallback by
            /// ForeachMedia and GroupForeachMedia is a plain IntPtr. Clone accepts exactly such a
            /// plain IntPtr as its source and returns a separately owned copy. A zero argument
            /// gives an invalid instance that is never released.
            /// </summary>
            public SafePVRHandle(IntPtr handle) : base(handle, true)
            {

            }
            /// <summary>
            /// The marshaller creates instances through this constructor for the out parameters of
            /// GetPVR and Clone. The instance starts at zero and takes the native pointer only when
            /// the call writes one, so after a failed GetPVR it stays invalid and owns nothing.
            /// Check the returned MediaContentError first, because an error result does not throw.
            /// media_id and the other string arguments go through the default ANSI string
            /// marshalling, which on Linux converts to UTF-8.
            /// </summary>
            public SafePVRHandle() : base(IntPtr.Zero, true)
            {

            }
            /// <summary>
            /// Checks whether the handle is invalid or not
            /// </summary>
            public override bool IsInvalid
            {
                // Zero is the only value the runtime treats as no handle, and such an instance is
                // never passed to media_pvr_destroy. UpdateToDB takes a raw IntPtr, so a caller
                // passing DangerousGetHandle() must keep this instance referenced and undisposed
                // until the call returns. The Set calls such as SetPlayCount, SetProgramTitle,
                // SetContentLock, SetContentWatch and SetHightLight take the wrapper and act on
                // the handle. UpdateToDB is the call documented as writing PVR information to the
                // DB. SetIsLocalRecord is keyed by the recording path, not by a handle, so it
                // needs no PVR handle at all. Text fields such as channel name, channel number,
                // program title, CRID, guidance, synopsis, path, private data and modified month
                // come back as raw native string pointers. The caller reads and frees these. Size
                // comes back as an unsigned 64-bit value, and the time fields come back as plain
                // ints.
                get { return this.handle == IntPtr.Zero; }
            }
            /// <summary>
            /// ReleaseHandle method overriden and Destroys current handle
            /// </summary>
            /// <returns>Always true</returns>
            protected override bool ReleaseHandle()
            {
                // Destroy receives the raw pointer because the wrapper is already marked closed
                // while ReleaseHandle runs. Passing the wrapper itself would throw
                // ObjectDisposedException during marshalling.
                MediaContent.MediaContentError error = PVR.Destroy (handle);
                // Clearing the field makes IsInvalid true afterwards and keeps DangerousGetHandle
                // from returning the freed pointer.
                this.SetHandle(IntPtr.Zero);
                // Returning true reports the release as finished whatever media_pvr_destroy
                // returned. The runtime calls ReleaseHandle at most once per instance, so the same
                // native handle is not destroyed twice through this wrapper. The MediaPvrCallback
                // delegate passed to ForeachMedia or GroupForeachMedia is kept alive by the
                // marshaller only for the length of that call. A delegate that native code could
                // call later would need a lasting reference of its own.
                return true;
            }
        }

        /// <summary>
        /// Represents media pvr
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="user_data">The user supplied data</param>
        internal delegate bool MediaPvrCallback(IntPtr pvr, IntPtr user_data);

        /// <summary>
        /// Gets the media count from the database.
        /// </summary>
        /// <param name="filter">The filter to retrieve the media information from database</param>
        /// <param name="media_count">The total number of media containing the specified filter</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_media_count_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaCount(IntPtr filter, out int media_count);
    
        /// <summary>
        /// Retrieves media PVR information.
        /// </summary>
        /// <param name="filter">The filter to retrieve the media information from database</param>
        /// <param name="callback">The callback function</param>
        /// <param name="user_data">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_foreach_media_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError ForeachMedia(IntPtr filter, MediaPvrCallback callback, IntPtr user_data);

        /// <summary>
        /// Releases the media pvr resources.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_destroy", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Destroy(IntPtr pvr);

        /// <summary>
        /// Clones the media pvr.
        /// </summary>
        /// <param name="dst">The clone handle</param>
        /// <param name="src">The source handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_clone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Clone(out SafePVRHandle dst, IntPtr src);

        /// <summary>
        /// Gets the pvr from database using media ID.
        /// </summary>
        /// <param name="media_id">The media id</param>
        /// <param name="pvr">The pvr handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_pvr_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPVR(string media_id, out SafePVRHandle pvr);

        /// <summary>
        /// Gets the media ID from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="media_id">The media id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_media_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaID(SafePVRHandle pvr, out IntPtr media_id);

        /// <summary>
        /// Gets the channel name from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="channel_name">The channel name</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_channel_name", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetChannelName(SafePVRHandle pvr, out IntPtr channel_name);

        /// <summary>
        /// Gets the channel number from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="channel_num">The channel number</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_channel_num", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetChannelNum(SafePVRHandle pvr, out IntPtr channel_num);

        /// <summary>
        /// Gets the program title from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="program_title">The programe title</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_program_title", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetProgramTitle(SafePVRHandle pvr, out IntPtr program_title);

        /// <summary>
        /// Gets the program CRID from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="program_crid">The programe CRID</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_program_crid", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetProgramCrid(SafePVRHandle pvr, out IntPtr program_crid);

        /// <summary>
        /// Gets the program guidance from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="guidance">The programe guidance</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_guidance", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetGuidance(SafePVRHandle pvr, out IntPtr guidance);

        /// <summary>
        /// Gets the program synopsis from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="synopsis">The programe synopsis</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_synopsis", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetSynopsis(SafePVRHandle pvr, out IntPtr synopsis);

        /// <summary>
        /// Gets the program genre from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="genre">The programe genre</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_genre", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetGenre(SafePVRHandle pvr, out IntPtr genre);

        /// <summary>
        /// Gets the program language from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="language">The programe language</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_language", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetLanguage(SafePVRHandle pvr, out IntPtr language);

        /// <summary>
        /// Gets the file path from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="path">The file path</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_path", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPath(SafePVRHandle pvr, out IntPtr path);

        /// <summary>
        /// Gets the storage ID from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="storage_id">The storage id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_storage_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetStorageID(SafePVRHandle pvr, out IntPtr storage_id);

        /// <summary>
        /// Gets the content size from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="size">The size of the content</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_size", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetSize(SafePVRHandle pvr, out ulong size);

        /// <summary>
        /// Gets the timezone from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="timezone">The timezone</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_timezone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetTimeZone(SafePVRHandle pvr, out int timezone);

        /// <summary>
        /// Gets the ptc from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="ptc">The ptc</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_ptc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPtc(SafePVRHandle pvr, out int ptc);

        /// <summary>
        /// Gets the major from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="major">The major</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_major", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMajor(SafePVRHandle pvr, out int major);

        /// <summary>
        /// Gets the minor from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="minor">The minor</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_minor", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMinor(SafePVRHandle pvr, out int minor);

        /// <summary>
        /// Gets the media channel type from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="channel_type">The channel type</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_channel_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetChannelType(SafePVRHandle pvr, out int channel_type);

        /// <summary>
        /// Gets the media program number from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="program_num">The program number</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_program_num", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetProgramNum(SafePVRHandle pvr, out int program_num);

        /// <summary>
        /// Gets the playback duration from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="duration">The duration</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_duration", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetDuration(SafePVRHandle pvr, out int duration);

        /// <summary>
        /// Gets the embargo_time from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="embaro_time">The embargo time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_embargo_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetEmbargoTime(SafePVRHandle pvr, out int embaro_time);

        /// <summary>
        /// Gets the expiry_time from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="expiry_time">The expiry_time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_expiry_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetExpiryTime(SafePVRHandle pvr, out int expiry_time);

        /// <summary>
        /// Gets the parental_rating from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="parental_rating">The parental rating</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_parental_rating", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetParetalRating(SafePVRHandle pvr, out int parental_rating);

        /// <summary>
        /// Gets the start_time from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="start_time">The start time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_start_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetStartTime(SafePVRHandle pvr, out int start_time);

        /// <summary>
        /// Gets the program_start_time from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="program_start_time">The program start time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_program_start_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetProgramStartTime(SafePVRHandle pvr, out int program_start_time);

        /// <summary>
        /// Gets the program_end_time from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="end_time">The end time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_program_end_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetProgramEndTime(SafePVRHandle pvr, out int end_time);

        /// <summary>
        /// Gets the program_date from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="program_date">The program date</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_program_date", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetProgramDate(SafePVRHandle pvr, out int program_date);

        /// <summary>
        /// Gets the timer_record from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="timer_record">The timer record</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_timer_record", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetTimerRecord(SafePVRHandle pvr, out bool timer_record);

        /// <summary>
        /// Gets the series_record from the content.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="series_record">The series record</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_series_record", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetSeriesRecord(SafePVRHandle pvr, out bool series_record);

        /// <summary>
        /// Gets the HD information content from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="hd">HD info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_hd", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetHD(SafePVRHandle pvr, out int hd);

        /// <summary>
        /// Gets the sub title information content from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="subtitle">Subtitle info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_subtitle", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetSubtitle(SafePVRHandle pvr, out bool subtitle);

        /// <summary>
        /// Gets the Teletext information content from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="ttx">Teletext information</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_ttx", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetTTX(SafePVRHandle pvr, out bool ttx);

        /// <summary>
        /// Gets the Audio description information content from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="ad">AD info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_ad", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAD(SafePVRHandle pvr, out bool ad);

        /// <summary>
        /// Gets the harding of hearing awareness of the content from PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="hardOfHearingRadio">Hard of Hearing Radio</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_hard_of_hearing_radio", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetHardOfHearingRadio(SafePVRHandle pvr, out bool hardOfHearingRadio);

        /// <summary>
        /// Gets the data service information content from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="data_service">Data service info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_data_service", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetDataService(SafePVRHandle pvr, out bool data_service);

        /// <summary>
        /// Gets the content lock information from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="content_lock">Content lock info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_content_lock", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetContentLock(SafePVRHandle pvr, out bool content_lock);

        /// <summary>
        /// Gets the content watch information from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="content_watch">Content watch info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_content_watch", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetContentWatch(SafePVRHandle pvr, out bool content_watch);

        /// <summary>
        /// Gets the audio info of the video from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="has_audio_only">Has Audio only info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_has_audio_only", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetHasAudioOnly(SafePVRHandle pvr, out bool has_audio_only);

        /// <summary>
        /// Gets the is_local_record value from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="is_local_record">Is Local record </param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_is_local_record", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetIsLocalRecord(SafePVRHandle pvr, out bool is_local_record);

        /// <summary>
        /// Gets the resolution from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="resolution">The resolution</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_resolution", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetResolution(SafePVRHandle pvr, out MediaContent.MediaPVRResolution resolution);

        /// <summary>
        /// Gets the aspectratio from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="aspectratio">The aspectratio</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_aspectratio", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAspectRatio(SafePVRHandle pvr, out MediaContent.MediaPVRAspectRatio aspectratio);

        /// <summary>
        /// Gets the modified month from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="modified_month">The modified month</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_modified_month", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetModifiedMonth(SafePVRHandle pvr, out IntPtr modified_month);

        /// <summary>
        /// Gets the sports type from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="sports_type">The sports type</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_sports_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetSportsType(SafePVRHandle pvr, out int sports_type);

        /// <summary>
        /// Gets the guidance length from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="guidance_length">The guidance length</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_guidance_length", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetGuidanceLength(SafePVRHandle pvr, out int guidance_length);

        /// <summary>
        /// Gets the tvmode from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="tvmode">The tvmode</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_tvmode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetTVMode(SafePVRHandle pvr, out int tvmode);

        /// <summary>
        /// Gets the play_count from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="play_count">The play count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_play_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPlayCount(SafePVRHandle pvr, out int play_count);

        /// <summary>
        /// Gets the private_data from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="private_data">The private_data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_private_data", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPrivateData(SafePVRHandle pvr, out IntPtr private_data);

        /// <summary>
        /// Gets the highligt from the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="highlight">The highlight</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_get_highlight", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetHighLight(SafePVRHandle pvr, out bool highlight);

        /// <summary>
        /// Sets the play count information for the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="play_count">The play count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_set_play_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetPlayCount(SafePVRHandle pvr, int play_count);

        /// <summary>
        /// Sets the program title for the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="program_title">The programe title</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_set_program_title", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetProgramTitle(SafePVRHandle pvr, string program_title);

        /// <summary>
        /// Sets the content lock information for the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="content_lock">The content lock info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_set_content_lock", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetContentLock(SafePVRHandle pvr, bool content_lock);

        /// <summary>
        /// Sets the content watch info for the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="content_watch">The content watch info</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_set_content_watch", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetContentWatch(SafePVRHandle pvr, bool content_watch);

        /// <summary>
        /// Sets the highligt for the PVR.
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <param name="highlight">The highlight</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_set_highlight", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetHightLight(SafePVRHandle pvr, bool highlight);

        /// <summary>
        /// Updates the media pvr information in DB
        /// </summary>
        /// <param name="pvr">The pvr handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_update_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError UpdateToDB(IntPtr pvr);

        /// <summary>
        /// Retrieves all PVR items of given group from the database using filter.
        /// </summary>
        /// <param name="group_name">The group name</param>
        /// <param name="group">The group type</param>
        /// <param name="filter">The filter to list the tag</param>
        /// <param name="callback">The callback function</param>
        /// <param name="user_data">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_group_foreach_media_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GroupForeachMedia(string group_name, MediaContent.MediaGroupType group, IntPtr filter, MediaPvrCallback callback, IntPtr user_data);

        /// <summary>
        /// Updates the value of is local record in media PVR in DB. Currently PVR is retrieving from the server or else file I/O operation
        /// can be blocked. So set local record field to false when it is detected false.
        /// </summary>
        /// <param name="pvr_path">The pvr path</param>
        /// <param name="is_local_record">The boolean value of is local record value</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_pvr_set_is_local_record", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetIsLocalRecord(string pvr_path, bool is_local_record);
    }

}
