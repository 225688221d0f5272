using System;
using System.Runtime.InteropServices;
using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class AudioInformation
    {
        /// <summary>
        /// Represents class that holds AudioInformation handle
        /// </summary>
        internal sealed class SafeAudioInformationHandle : SafeHandle
        {
            /// <summary>
            /// The marshaller creates instances through this parameterless constructor whenever a
            /// native call returns the handle in an out parameter, as Clone and
            /// Interop.MediaInformation.GetAudio do. It is the only constructor, so an instance
            /// never wraps a pointer obtained any other way. ownsHandle is true, so the runtime
            /// calls ReleaseHandle, and with it audio_meta_destroy, once the instance is disposed
            /// or finalized. Text getters such as GetAlbum, GetYear and GetTrackNum return a raw
            /// pointer to a native string rather than a managed string. Year and track number also
            /// come back as text, not as numbers. The caller reads each pointer and frees it with
            /// Interop.Libc.Free.
            /// </summary>
            public SafeAudioInformationHandle() : base(IntPtr.Zero, true)
            {

            }
            /// <summary>
            /// Checks whether the handle is invalid or not
            /// </summary>
            public override bool IsInvalid
            {
                // Zero is the only value treated as no handle. The runtime skips ReleaseHandle for
                // an invalid handle, so an instance left at zero by a failed Clone or GetAudio is
                // dropped without calling audio_meta_destroy. Any nonzero value reads as valid,
                // and nothing here can tell whether the native object still exists.
                get { return this.handle == IntPtr.Zero; }
            }
            /// <summary>
            /// ReleaseHandle method overriden and Destroys current handle
            /// </summary>
            /// <returns>Always true</returns>
            protected override bool ReleaseHandle()
            {
                // Destroy takes the raw IntPtr rather than this wrapper. While ReleaseHandle runs,
                // the runtime has already marked the wrapper closed, and passing a closed handle
                // object to a P/Invoke throws ObjectDisposedException. UpdateToDB has the same
                // raw-pointer shape. A caller passing DangerousGetHandle() to it must keep the
                // wrapper referenced and undisposed until the call returns. The marshaller holds a
                // reference only for parameters typed as the wrapper itself, as the getters and
                // setters are.
                MediaContent.MediaContentError error = AudioInformation.Destroy(handle);
                // Resetting the field to zero makes IsInvalid read true afterwards and stops
                // DangerousGetHandle from returning the freed address.
                this.SetHandle(IntPtr.Zero);
                // Returning true tells the runtime the release is finished, whatever
                // audio_meta_destroy reported. The runtime calls ReleaseHandle at most once per
                // instance, so this wrapper never destroys the same native handle twice, and a
                // second Dispose does nothing.
                return true;
            }
        }

        /// <summary>
        /// Releases the audio meta resources.
        /// </summary>
        /// <param name="media">The audio handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_destroy", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Destroy(IntPtr media);

        /// <summary>
        /// Clones the audio meta.
        /// </summary>
        /// <param name="dst">The clone handle</param>
        /// <param name="src">The source handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_clone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Clone(out SafeAudioInformationHandle dst, SafeAudioInformationHandle src);

        /// <summary>
        /// Gets the media id from the audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="mediaId">The media id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_media_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaId(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr mediaId);

        /// <summary>
        /// Gets the album from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="albumName">The name of album</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_album", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAlbum(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr albumName);

        /// <summary>
        /// Gets the artist from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="artistName">The name of artist</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_artist", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetArtist(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr artistName);

        /// <summary>
        /// Gets the album artist  from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="albumArtistName">The name of album artist</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_album_artist", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAlbumArtist(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr albumArtistName);

        /// <summary>
        /// Gets the genre from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="genreName">The name of genre</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_genre", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetGenre(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr genreName);

        /// <summary>
        /// Gets the composer from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="composerName">The name of composer</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_composer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetComposer(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr composerName);

        /// <summary>
        /// Gets the year from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="year">The year</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_year", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetYear(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr year);

        /// <summary>
        /// Gets the recorded date from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="recordedDate">The recorded date</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_recorded_date", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetRecordedDate(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr recordedDate);

        /// <summary>
        /// Gets the copyright from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="copyright">The copyright</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_copyright", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetCopyright(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr copyright);

        /// <summary>
        /// Gets the track number from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="trackNum">The track number</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_track_num", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetTrackNum(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out IntPtr trackNum);

        /// <summary>
        /// Gets the bitrate from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="bitRate">The bitrate</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_bit_rate", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetBitRate(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out int bitRate);

        /// <summary>
        /// Gets the bit per sample from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="bitPerSample">The bit per sample</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_bitpersample", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetBitPerSample(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out int bitPerSample);

        /// <summary>
        /// Gets the sample rate from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="sampleRate">The sample rate</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_sample_rate", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetSampleRate(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out int sampleRate);

        /// <summary>
        /// Gets the channel from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="channel">The channel</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_channel", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetChannel(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out int channel);

        /// <summary>
        /// Gets the duration from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="duration">The duration</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_duration", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetDuration(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out int duration);

        /// <summary>
        /// Gets the play count from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="playedCount">The play count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_played_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPlayedCount(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out int playedCount);

        /// <summary>
        /// Gets the play time from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="playedTime">The play time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_played_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPlayedTime(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out int playedTime);

        /// <summary>
        /// Gets the played position from audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="playedPosition">The played position</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_get_played_position", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPlayedPosition(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, out int playedPosition);

        /// <summary>
        /// Sets the play count for audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="playedCount">The play count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_set_played_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetPlayedCount(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, int playedCount);

        /// <summary>
        /// Sets the played time for audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="playedTime">The time when played last</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_set_played_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetPlayedTime(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, int playedTime);

        /// <summary>
        /// Sets the played position for audio meta.
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <param name="playedPosition">The played position</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_set_played_position", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetPlayedPosition(Interop.AudioInformation.SafeAudioInformationHandle audioInformationHandle, int playedPosition);

        /// <summary>
        /// Updates the audio meta information in DB
        /// </summary>
        /// <param name="audioInformationHandle">The audio handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "audio_meta_update_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError UpdateToDB(IntPtr audioInformationHandle);
    }

}
