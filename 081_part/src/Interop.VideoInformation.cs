    using System;
    using System.Runtime.InteropServices;
    using MediaContent = Tizen.TV.Content.MediaContent;

    internal static partial class Interop
    {
        /// <summary>
        /// CAPI Wrappers.
        /// </summary>
        internal static partial class VideoInformation
        {
            /// <summary>
            /// Represents class that holds VideoInformation handle
            /// </summary>
            internal sealed class SafeVideoInformationHandle : SafeHandle
            {
                public SafeVideoInformationHandle() : base(IntPtr.Zero, true)
                {

                }
                /// <summary>
                /// Checks whether the handle is invalid or not
                /// </summary>
                public override bool IsInvalid
                {
                    // A zero handle is never released, so an instance left at zero by a failed
                    // Clone or GetVideo needs no cleanup. Any nonzero value reads as valid.
                    // Nothing here checks whether the native object behind it is still alive.
                    get { return this.handle == IntPtr.Zero; }
                }
                /// <summary>
                /// ReleaseHandle method overriden and Destroys current handle
                /// </summary>
                /// <returns>Always true</returns>
                protected override bool ReleaseHandle()
                {
                    // Destroy is declared with a raw IntPtr because the wrapper is already marked
                    // closed while ReleaseHandle runs. A closed handle object cannot be marshalled
                    // as an argument. UpdateToDB takes a raw IntPtr for the same kind of reason a
                    // caller must watch. Whoever passes DangerousGetHandle() to it must keep this
                    // instance referenced and undisposed until the call returns. SetPlayedCount,
                    // SetPlayedTime and SetPlayedPosition take the wrapper, and the marshaller
                    // holds it for them.
                    MediaContent.MediaContentError error = VideoInformation.Destroy(handle);
                    // With the field reset to zero, IsInvalid reads true and DangerousGetHandle no
                    // longer returns the freed address.
                    this.SetHandle(IntPtr.Zero);
                    // Returning true reports the release as done regardless of what
                    // video_meta_destroy returned. The runtime invokes ReleaseHandle at most once
                    // per instance, so repeated Dispose calls never destroy the native handle
                    // again.
                    return true;
                }
            }

            /// <summary>
            /// Releases the video meta resources.
            /// </summary>
            /// <param name="media">The video handle</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_destroy", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError Destroy(IntPtr media);

            /// <summary>
            /// Clones the video meta.
            /// </summary>
            /// <param name="dst">The clone handle</param>
            /// <param name="src">The source handle</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_clone", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError Clone(out SafeVideoInformationHandle dst, SafeVideoInformationHandle src);

            /// <summary>
            /// Gets the media id from the video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="mediaId">The media id</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_media_id", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetMediaId(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr mediaId);

            /// <summary>
            /// Gets the album from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="albumName">The name of album</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_album", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetAlbum(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr albumName);

            /// <summary>
            /// Gets the artist from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="artistName">The name of artist</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_artist", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetArtist(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr artistName);

            /// <summary>
            /// Gets the album artist  from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="albumArtistName">The name of album artist</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_album_artist", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetAlbumArtist(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr albumArtistName);

            /// <summary>
            /// Gets the genre from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="genreName">The name of genre</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_genre", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetGenre(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr genreName);

            /// <summary>
            /// Gets the composer from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="composerName">The name of composer</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_composer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetComposer(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr composerName);

            /// <summary>
            /// Gets the year from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="year">The year</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_year", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetYear(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr year);

            /// <summary>
            /// Gets the recorded date from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="recordedDate">The recorded date</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_recorded_date", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetRecordedDate(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr recordedDate);

            /// <summary>
            /// Gets the copyright from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="copyright">The copyright</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_copyright", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetCopyright(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr copyright);

            /// <summary>
            /// Gets the track number from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="trackNum">The track number</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_track_num", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetTrackNum(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out IntPtr trackNum);

            /// <summary>
            /// Gets the bitrate from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="bitRate">The bitrate</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_bit_rate", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetBitRate(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out int bitRate);

            /// <summary>
            /// Gets the duration from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="duration">The duration</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_duration", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetDuration(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out int duration);

            /// <summary>
            /// Gets the width from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="width">The width</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_width", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetWidth(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out int width);

            /// <summary>
            /// Gets the height from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="width">The height</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_height", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetHeight(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out int width);

            /// <summary>
            /// Gets the played count from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="playedCount">The played count</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_played_count", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetPlayedCount(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out int playedCount);

            /// <summary>
            /// Gets the played time from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="playedTime">The played time</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_played_time", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetPlayedTime(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out int playedTime);

            /// <summary>
            /// Gets the played position from video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="playedPosition">The played position</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_get_played_position", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError GetPlayedPosition(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, out int playedPosition);

            /// <summary>
            /// Sets the played count in video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="playedCount">The played count</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_set_played_count", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError SetPlayedCount(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, int playedCount);

            /// <summary>
            /// Sets the played time in video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="playedTime">The played time</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_set_played_time", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError SetPlayedTime(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, int playedTime);

            /// <summary>
            /// Sets the played position in video meta.
            /// </summary>
            /// <param name="videoInformationHandle">The video handle</param>
            /// <param name="playedPosition">The played position</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_set_played_position", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError SetPlayedPosition(Interop.VideoInformation.SafeVideoInformationHandle videoInformationHandle, int playedPosition);

            /// <summary>
            /// Updates the video meta information in DB
            /// </summary>
            /// <param name="videoInformationHandle">The video meta handle</param>
            /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
            [DllImport(Interop.Libraries.MediaContent, EntryPoint = "video_meta_update_to_db", CallingConvention = CallingConvention.Cdecl)]
            internal static extern MediaContent.MediaContentError UpdateToDB(IntPtr videoInformationHandle);
    }

}
