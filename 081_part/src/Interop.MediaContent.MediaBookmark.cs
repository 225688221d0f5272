using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class MediaBookmark
    {
        #region Media BookMark methods

        /// <summary>
        /// Inserts bookmark information to the database.
        /// </summary>
        /// <param name="media_id">The media id.</param>
        /// <param name="time">The marked time.</param>
        /// <param name="thumbnail_path">The thumbnail path.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_bookmark_insert_to_db")]
        internal static extern MediaContent.MediaContentError InsertToDb(string media_id, uint time, string thumbnail_path);

        /// <summary>
        /// Deletes a bookmark information from the database.
        /// </summary>
        /// <param name="bookmark_id">The bookmark identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>

        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_bookmark_delete_from_db")]
        internal static extern MediaContent.MediaContentError DeleteFromDb(int bookmark_id);

        /// <summary>
        /// Gets the bookmark count from the database.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="bookmark_count">The bookmark count.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_bookmark_get_bookmark_count_from_db")]
        internal static extern MediaContent.MediaContentError GetBookmarkCountFromDb(System.IntPtr filter, out int bookmark_count);

        /// <summary>
        /// Clones the clone the bookmark handle.
        /// </summary>
        /// <param name="dst">The destination bookmark handle.</param>
        /// <param name="src">The source bookmark handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_bookmark_clone")]
        internal static extern MediaContent.MediaContentError Clone(out System.IntPtr dst, System.IntPtr src);

        /// <summary>
        /// Releases the bookmark resources.
        /// </summary>
        /// <param name="bookmark">The bookmark.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_bookmark_destroy")]
        internal static extern MediaContent.MediaContentError Destroy(System.IntPtr bookmark);

        /// <summary>
        /// Gets the bookmark identifier.
        /// </summary>
        /// <param name="bookmark">The bookmark handle.</param>
        /// <param name="bookmark_id">The bookmark identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_bookmark_get_bookmark_id")]
        internal static extern MediaContent.MediaContentError GetBookmarkId(System.IntPtr bookmark, out int bookmark_id);

        /// <summary>
        /// Gets the marked time.
        /// </summary>
        /// <param name="bookmark">The bookmark handle.</param>
        /// <param name="marked_time">The marked time.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_bookmark_get_marked_time")]
        internal static extern MediaContent.MediaContentError GetMarkedTime(System.IntPtr bookmark, out uint marked_time);

        /// <summary>
        /// Gets the thumbnail path.
        /// </summary>
        /// <param name="bookmark">The bookmark handle.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_bookmark_get_thumbnail_path")]
        internal static extern MediaContent.MediaContentError GetThumbnailPath(System.IntPtr bookmark, out System.IntPtr filePath);
        #endregion
    }
}
