using System;
using System.Runtime.InteropServices;
using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class MediaInformation
    {
        /// <summary>
        /// Represents class that holds MediaInformation handle
        /// </summary>
        internal sealed class SafeMediaInformationHandle : SafeHandle
        {
            /// <summary>
            /// Wraps a native media handle that already exists and takes ownership of it.
            /// ownsHandle is true, so disposing or finalizing this instance calls
            /// media_info_destroy on that pointer. Pass only a pointer that nothing else will
            /// destroy, or the native object is freed twice. Pointers received in
            /// MediaInformationCallback, or in the media callbacks of the Folder, Group, Storage,
            /// Tag and Playlist wrappers, arrive as plain IntPtr values. Clone takes a plain IntPtr
            /// source and returns its copy already wrapped. A zero argument gives an instance that
            /// IsInvalid reports as invalid and that is never released.
            /// </summary>
            public SafeMediaInformationHandle(IntPtr handle) : base(handle, true)
            {

            }
            /// <summary>
            /// The marshaller uses this constructor for every call that returns the handle through
            /// an out parameter: Insert, Clone, GetMediaFromDB and GetMediaInfoByPath. The new
            /// instance starts at zero and receives the native pointer only after the call returns.
            /// If the call fails and writes nothing, the instance stays invalid and owns nothing.
            /// An error result does not throw on its own, so check the returned MediaContentError
            /// before using the handle. String arguments such as filePath and mediaId go through
            /// the default ANSI string marshalling, which on Linux converts to UTF-8.
            /// </summary>
            public SafeMediaInformationHandle() : base(IntPtr.Zero, true)
            {

            }
            /// <summary>
            /// Checks whether the handle is invalid or not
            /// </summary>
            public override bool IsInvalid
            {
                // Zero is the only invalid value. The runtime never calls ReleaseHandle on an
                // invalid handle, so media_info_destroy is not reached with a null pointer after a
                // failed lookup. GetImage, GetVideo, GetAudio, UpdateToDB and the source of Clone
                // take the media handle as a raw IntPtr. A caller passing DangerousGetHandle()
                // must keep this instance referenced and undisposed until those calls return, for
                // example with GC.KeepAlive or with DangerousAddRef and DangerousRelease. Calls
                // that take the wrapper itself get that hold from the marshaller. Text getters
                // such as GetFilePath, GetTitle, GetMimeType and GetModifiedMonth return raw
                // native string pointers that the caller reads and then frees with
                // Interop.Libc.Free.
                get { return this.handle == IntPtr.Zero; }
            }
            /// <summary>
            /// ReleaseHandle method overriden and Destroys current handle
            /// </summary>
            /// <returns>Always true</returns>
            protected override bool ReleaseHandle()
            {
                // Destroy is declared with a raw IntPtr because the wrapper is already marked
                // closed while ReleaseHandle runs. A closed handle object cannot be passed to a
                // P/Invoke without an ObjectDisposedException. This method calls only
                // media_info_destroy. The audio, video and image wrappers obtained through
                // GetAudio, GetVideo and GetImage are separate instances, each released through
                // its own ReleaseHandle and its own destroy call.
                MediaContent.MediaContentError error = MediaInformation.Destroy(handle);
                // After this the field holds zero, so IsInvalid is true and DangerousGetHandle can
                // no longer return the freed pointer.
                this.SetHandle(IntPtr.Zero);
                // Returning true marks the release as complete regardless of the native result,
                // and the runtime calls ReleaseHandle at most once per instance. BatchInsert and
                // BurstShotInsert are documented as calling their completion delegate after adding
                // to the DB asynchronously. The delegate object passed to them, and to any other
                // call whose callback may run after the P/Invoke returns, must therefore stay
                // referenced, for example in a field, until it has run. The marshaller keeps an
                // argument alive only for the length of the call, and a collected delegate leaves
                // native code calling a freed thunk. arrayLength is passed separately from
                // filePathArray and must equal its Length, because the native side sees only a
                // pointer to the first element.
                return true;
            }
        }
        #region Delegate Declarations


        /// <summary>
        /// Represents media handles
        /// </summary>
        /// <param name="mediaInformationHandle">The media handle</param>
        /// <param name="UserData">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool MediaInformationCallback(IntPtr mediaInformationHandle, IntPtr UserData);

        /// <summary>
        /// Represents media insert completion
        /// </summary>
        /// <param name="error">The error occured while performing the action</param>
        /// <param name="UserData">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void MediaInsertCompletedCallback(MediaContent.MediaContentError error, IntPtr UserData);

        /// <summary>
        /// Represents media burst shot insert completion
        /// </summary>
        /// <param name="error">The error occured while performing the action</param>
        /// <param name="UserData">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void MediaInsertBurstShotCompletedCallback(MediaContent.MediaContentError error, IntPtr UserData);

        /// <summary>
        /// Represents media thumbnail completion
        /// </summary>
        /// <param name="error">The error occured while performing the action</param>
        /// <param name="filePath">The path of the file</param>
        /// <param name="UserData">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void MediaThumbnailCompletedCallback(MediaContent.MediaContentError error, string filePath, IntPtr UserData);

        /// <summary>
        /// Represents media tag
        /// </summary>
        /// <param name="tagHandle">The tag handle</param>
        /// <param name="UserData">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool MediaTagCallback(IntPtr tagHandle, IntPtr UserData);
        /// <summary>
        /// Represents media bookmark
        /// </summary>
        /// <param name="bookmarkHandle">The bookmark handle</param>
        /// <param name="UserData">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool MediaBookmarkCallback(IntPtr bookmarkHandle, IntPtr UserData);

        /// <summary>
        /// Represents media face
        /// </summary>
        /// <param name="bookmarkHandle">The face handle</param>
        /// <param name="UserData">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool MediaFaceCallback(IntPtr bookmarkHandle, IntPtr UserData);

        #endregion
        #region MediaInformation Methods
        /// <summary>
        /// Inserts the media information to DB.
        /// </summary>
        /// <param name="filePath">The media file path</param>
        /// <param name="info">The media information handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_insert_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Insert(string filePath, out SafeMediaInformationHandle info);

        /// <summary>
        /// Inserts one or more media information to all storages.
        /// </summary>
        /// <param name="filePathArray">The array of media information</param>
        /// <param name="arrayLength">Number of media</param>
        /// <param name="callback">Callback function called after asynchronously add to database</param>
        /// <param name="userData">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_insert_batch_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError BatchInsert(string[] filePathArray, int arrayLength, MediaInsertCompletedCallback callback, IntPtr userData);

        /// <summary>
        /// Inserts one or more media information as burst shot to all storages.
        /// </summary>
        /// <param name="filePathArray">The array of media information</param>
        /// <param name="arrayLength">Number of media</param>
        /// <param name="callback">Callback function called after asynchronously add to the DB</param>
        /// <param name="userData">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_insert_burst_shot_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError BurstShotInsert(string[] filePathArray, int arrayLength, MediaInsertBurstShotCompletedCallback callback, IntPtr userData);

        /// <summary>
        /// Deletes the media information from DB.
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_delete_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Delete(string mediaId);

        /// <summary>
        /// Deletes the media information matching the filter from DB.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_delete_batch_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError BatchDelete(IntPtr filter);

        /// <summary>
        /// Releases the media meta resources.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_destroy", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Destroy(IntPtr mediaInformationHandle);

        /// <summary>
        /// Clones the media meta.
        /// </summary>
        /// <param name="dst">The clone handle</param>
        /// <param name="src">The source handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_clone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Clone(out SafeMediaInformationHandle dst, IntPtr src);

        /// <summary>
        /// Gets the media count from the database.
        /// </summary>
        /// <param name="filter">The filter to retrieve the media information from database</param>
        /// <param name="mediaCount">The total number of media containing the specified filter</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_media_count_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaCount(IntPtr filter, out int mediaCount);

        /// <summary>
        /// Gets all the media's in the database.
        /// </summary>
        /// <param name="filter">The filter to retrieve the media information from database</param>
        /// <param name="callback">The callback function</param>
        /// <param name="userData">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_foreach_media_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAllMedia(IntPtr filter, MediaInformationCallback callback, IntPtr userData);

        /// <summary>
        /// Gets the tag count from media ID.
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <param name="filter">The filter to list the tags</param>
        /// <param name="tagCount">The return value of tag count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_tag_count_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetTagCount(string mediaId, IntPtr filter, out int tagCount);

        /// <summary>
        /// Retrieves all tags of specified media ID from the database using filter.
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <param name="filter">The filter to list the tag</param>
        /// <param name="callback">The callback function</param>
        /// <param name="userData">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_foreach_tag_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAllTags(string mediaId, IntPtr filter, MediaTagCallback callback, IntPtr userData);

        /// <summary>
        /// Gets the bookmark count from media ID.
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <param name="filter">The filter to list the bookmark</param>
        /// <param name="bookmarkCount">The return value of bookmark count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_bookmark_count_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetBookmarkCount(string mediaId, IntPtr filter, out int bookmarkCount);

        /// <summary>
        /// Retrieves  all bookmarks of specified media ID from the database.
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <param name="filter">The filter to list the bookmark</param>
        /// <param name="callback">The callback function</param>
        /// <param name="userData">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_foreach_bookmark_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAllBookmarks(string mediaId, IntPtr filter, MediaBookmarkCallback callback, IntPtr userData);

        /// <summary>
        /// Gets the face count from media ID.
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <param name="filter">The filter to list the face</param>
        /// <param name="bookmarkCount">The return value of face count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_face_count_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetFaceCount(string mediaId, IntPtr filter, out int bookmarkCount);

        /// <summary>
        /// Retrieves  all faces of specified media ID from the database.
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <param name="filter">The filter to list the face</param>
        /// <param name="callback">The callback function</param>
        /// <param name="userData">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_foreach_face_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAllFaces(string mediaId, IntPtr filter, MediaFaceCallback callback, IntPtr userData);

        /// <summary>
        /// Gets the image meta.
        /// </summary>
        /// <param name="mediaInformationHandle">The media info handle</param>
        /// <param name="image">The image meta handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_image", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetImage(IntPtr mediaInformationHandle, out ImageInformation.SafeImageInformationHandle image);

        /// <summary>
        /// Gets the video meta.
        /// </summary>
        /// <param name="mediaInformationHandle">The media info handle</param>
        /// <param name="video">The video meta handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_video", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetVideo(IntPtr mediaInformationHandle, out VideoInformation.SafeVideoInformationHandle video);

        /// <summary>
        /// Gets the audio meta.
        /// </summary>
        /// <param name="mediaInformationHandle">The media info handle</param>
        /// <param name="audio">The audio meta handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_audio", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAudio(IntPtr mediaInformationHandle, out AudioInformation.SafeAudioInformationHandle audio);

        /// <summary>
        /// Gets the media id.
        /// </summary>
        /// <param name="mediaInformationHandle">The media info handle</param>
        /// <param name="mediaId">The media id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_media_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaId(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr mediaId);

        /// <summary>
        /// Gets the file path from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="filePath">The file path</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_file_path", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetFilePath(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr filePath);

        /// <summary>
        /// Gets the name of the display from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="name">The name of the display</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_display_name", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetDisplayName(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr name);

        /// <summary>
        /// Gets the type of the media from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="type">The type of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_media_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaType(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out MediaContent.MediaContentType type);

        /// <summary>
        /// Gets the Mime type from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="mimeType">The mime type</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_mime_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMimeType(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr mimeType);

        /// <summary>
        /// Gets the size from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="size">The size of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_size", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetSize(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out long size);

        /// <summary>
        /// Gets the added time from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="addedTime">The added time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_added_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAddedTime(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out int addedTime);


        /// <summary>
        /// Gets the updated time from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="time">The modified time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_modified_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetModifiedTime(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out int time);

        /// <summary>
        /// Gets the Timeline from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="time">The timeline</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_timeline", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetTimeline(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out int time);

        /// <summary>
        /// Gets the thumbnail path from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="filePath">The file path</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_thumbnail_path", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetThumbnailPath(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr filePath);

        /// <summary>
        /// Gets the description from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="description">The description of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_description", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetDescription(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr description);

        /// <summary>
        /// Gets the longitude from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="longitude">The longitude</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_longitude", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetLongitude(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out double longitude);

        /// <summary>
        /// Gets the latitude from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="latitude">The latitude</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_latitude", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetLatitude(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out double latitude);

        /// <summary>
        /// Gets the altitude from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="altitude">The altitude</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_altitude", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAltitude(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out double altitude);

        /// <summary>
        /// Gets the weather from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="weather">The weather</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_weather", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetWeather(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr weather);

        /// <summary>
        /// Gets the rating from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="rating">The rating </param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_rating", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetRating(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out int rating);

        /// <summary>
        /// Gets the info if media marked as favorite from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="favorite">The favorite check</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_favorite", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetFavorite(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out bool favorite);

        /// <summary>
        /// Gets the author from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="author">The author name</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_author", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAuthor(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr author);

        /// <summary>
        /// Gets the provider from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="provider">The provider name</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_provider", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetProvider(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr provider);

        /// <summary>
        /// Gets the content name from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="contentName">The content name</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_content_name", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetContentName(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr contentName);

        /// <summary>
        /// Gets the media title from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="title">The title of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_title", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetTitle(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr title);

        /// <summary>
        /// Gets the media category from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="category">The category of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_category", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetCategory(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr category);

        /// <summary>
        /// Gets the location from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="locationTag">The location tag</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_location_tag", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetLocationTag(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr locationTag);

        /// <summary>
        /// Gets the age rating from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="ageRating">The age rating</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_age_rating", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetAgeRating(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr ageRating);

        /// <summary>
        /// Gets the Keyword from the media information handle. It is used to search a media by keyword
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="keyword">The keyword</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_keyword", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetKeyword(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr keyword);

        /// <summary>
        /// Gets the storage ID from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="storageId">The storeage id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_storage_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetStorageId(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out IntPtr storageId);

        /// <summary>
        /// Gets the DRM value from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="isDrm">True if drm is set or other wise false</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_is_drm", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError IsDrm(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out bool isDrm);

        /// <summary>
        /// Gets the storage type from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="storageType">The storage type</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_storage_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetStorageType(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out MediaContent.ContentStorageType storageType);

        /// <summary>
        /// Gets the play count from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="playedCount">The play count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_played_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPlayedCount(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out int playedCount);

        /// <summary>
        /// Gets the play time from the media information handle.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="playedTime">The time at which media was last played</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_played_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPlayedAt(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, out int playedTime);

        /// <summary>
        /// Gets the media detail from the media ID.
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_media_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaFromDB(string mediaId, out SafeMediaInformationHandle mediaInformationHandle);

        /// <summary>
        /// Increase the play count.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_increase_played_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError IncreasePlayedCount(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle);

        /// <summary>
        /// Sets the play time.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_played_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetPlayedAt(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle);
        /// <summary>
        /// Sets the display name.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="displayName">Set name to display</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_display_name", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetDisplayName(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string displayName);

        /// <summary>
        /// Sets the description for the media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="description">Description for the videos/images</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_description", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetDescription(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string description);

        /// <summary>
        /// Sets the longitude for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="longitude">Longitude matters of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_longitude", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetLongitude(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, double longitude);

        /// <summary>
        /// Sets the latitude for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="latitude">Latitude matters of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_latitude", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetLatitude(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, double latitude);

        /// <summary>
        /// Sets the altitude for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="altitude">Altitude matters of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_altitude", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetAltitude(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, double altitude);

        /// <summary>
        /// Sets the weather for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="weather">Weather detail of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_weather", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetWeather(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string weather);

        /// <summary>
        /// Sets the rating for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="rating">rating ranges from 1 to 5</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_rating", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetRating(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, int rating);

        /// <summary>
        /// Sets the favorite level for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="favorite">To mark as a favourite level</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_favorite", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetFavorite(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, bool favorite);

        /// <summary>
        /// Sets the author for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="author">Author of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_author", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetAuthor(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string author);

        /// <summary>
        /// Sets the provider for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="provider">Provider of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_provider", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetProvider(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string provider);

        /// <summary>
        /// Sets the content name for media
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="contentName">Content name of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_content_name", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetContentName(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string contentName);

        /// <summary>
        /// Sets the category for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="category">Category of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_category", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetCategory(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string category);

        /// <summary>
        /// Sets the location for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="locationTag">Location tag of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_location_tag", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetLocationTag(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string locationTag);

        /// <summary>
        /// Sets the age rating for media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="ageRating">Age rating of the detail</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_age_rating", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetAgeRating(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string ageRating);

        /// <summary>
        /// Sets the keyword. It is used to search a media by keyword
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="keyword">Keyword of the media</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_keyword", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetKeyword(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string keyword);

        /// <summary>
        /// Updates the media meta information in DB
        /// </summary>
        /// <param name="mediaInformationHandle">The media info handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_update_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError UpdateToDB(IntPtr mediaInformationHandle);

        /// <summary>
        /// Refreshes the media metadata in DB
        /// </summary>
        /// <param name="mediaId">The media id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_refresh_metadata_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError RefreshMetadataToDB(string mediaId);

        /// <summary>
        /// Sets the added time for the media.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="addedTime">Added time for the videos/images</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_added_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetAddedTime(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, int addedTime);

        /// <summary>
        /// Moves the media item or all media items under a directory to different storage.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="dstPath">The destination path</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_move_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError MoveToDB(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, string dstPath);

        /// <summary>
        /// Creates a thumbnail with callback.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <param name="callback">The media thumbnail call back</param>
        /// <param name="userData">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_create_thumbnail", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError CreateThumbnail(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle, MediaInformation.MediaThumbnailCompletedCallback callback, IntPtr userData);

        /// <summary>
        /// Cancels a thumbnail.
        /// </summary>
        /// <param name="mediaInformationHandle">The media information handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_cancel_thumbnail", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError CancelThumbnail(Interop.MediaInformation.SafeMediaInformationHandle mediaInformationHandle);

        /// <summary>
        /// Gets the extract flag.
        /// </summary>
        /// <param name="media">The media information handle</param>
        /// <param name="extract_flag">The extract flag</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_extract_flag", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetExtractFlag(Interop.MediaInformation.SafeMediaInformationHandle media, out int extract_flag);

        /// <summary>
        /// Gets the stitch status.
        /// </summary>
        /// <param name="media">The media information handle</param>
        /// <param name="stitched_info">The stitched state</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_stitched_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetStitchedState(Interop.MediaInformation.SafeMediaInformationHandle media, out int stitched_info);

        /// <summary>
        /// Gets the stitch engine.
        /// </summary>
        /// <param name="media">The media information handle</param>
        /// <param name="stitched_info">The stitched engine</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_stitched_engine", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetStitchedEngine(Interop.MediaInformation.SafeMediaInformationHandle media, out int stitched_info);

        /// <summary>
        /// Gets the played position.
        /// </summary>
        /// <param name="media">The media information handle</param>
        /// <param name="played_position">The played position</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_played_position", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetPlayedPosition(Interop.MediaInformation.SafeMediaInformationHandle media, out int played_position);

        /// <summary>
        /// Sets the play count.
        /// </summary>
        /// <param name="media">The media information handle</param>
        /// <param name="played_count">The play count</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_played_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetPlayedCount(Interop.MediaInformation.SafeMediaInformationHandle media, int played_count);

        /// <summary>
        /// Gets the modified month from the media information handle.
        /// </summary>
        /// <param name="media">The media handle</param>
        /// <param name="modified_month">The modified month</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_modified_month", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetModifiedMonth(Interop.MediaInformation.SafeMediaInformationHandle media, out IntPtr modified_month);

        /// <summary>
        /// Sets the played position.
        /// </summary>
        /// <param name="media">The media information handle</param>
        /// <param name="played_position">The played position</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_set_played_position", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetPlayedPosition(Interop.MediaInformation.SafeMediaInformationHandle media, int played_position);

        /// <summary>
        /// Gets the media info by path.
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="media">The media handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_info_get_media_info_by_path_from_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaInfoByPath(string path, out SafeMediaInformationHandle media);
        #endregion
    }

}
