using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class Tag
    {
        #region Media tag information Delegate And Handle Declarations
        /// <summary>
        /// Represents media tag information
        /// </summary>
        /// <param name="tag">The tag handle</param>
        /// <param name="data">The user supplied data</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate bool MediaTagCallback(System.IntPtr tag, System.IntPtr data);

        /// <summary>
        /// Represents media information
        /// </summary>
        /// <param name="mediaInformation">The media handle</param>
        /// <param name="data">The user supplied data</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate bool MediaInfoCallback(System.IntPtr mediaInformation, System.IntPtr data);
        #endregion
        #region Media Tag methods

        /// <summary>
        /// Inserts the new tag to the database.
        /// </summary>
        /// <param name="tag_name">The tag name.</param>
        /// <param name="tag">The newly added tag handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_insert_to_db")]
        internal static extern MediaContent.MediaContentError InsertToDb(string tag_name, out System.IntPtr tag);

        /// <summary>
        /// Deletes the tag from the database.
        /// </summary>
        /// <param name="tag_id">The tag identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_delete_from_db")]
        internal static extern MediaContent.MediaContentError DeleteFromDb(int tag_id);

        /// <summary>
        /// Gets the tag count from the database.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="tag_count">The tag count.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_get_tag_count_from_db")]
        internal static extern MediaContent.MediaContentError GetTagCountFromDb(System.IntPtr filter, out int tag_count);

        /// <summary>
        /// Gets the media count from the database.
        /// </summary>
        /// <param name="tag_id">The tag identifier.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="media_count">The media count.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_get_media_count_from_db")]
        internal static extern MediaContent.MediaContentError GetMediaCountFromDb(int tag_id, System.IntPtr filter, out int media_count);

        /// <summary>
        /// Clones the tag handle.
        /// </summary>
        /// <param name="dst">The destination tag handle.</param>
        /// <param name="src">The source tag handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_clone")]
        internal static extern MediaContent.MediaContentError Clone(out System.IntPtr dst, System.IntPtr src);

        /// <summary>
        /// Releases the tag resources.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_destroy")]
        internal static extern MediaContent.MediaContentError Destroy(System.IntPtr tag);

        /// <summary>
        /// Gets the tag identifier.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="tag_id">The tag identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_get_tag_id")]
        internal static extern MediaContent.MediaContentError GetTagId(System.IntPtr tag, out int tag_id);

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="tag_name">The name.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_get_name")]
        internal static extern MediaContent.MediaContentError GetName(System.IntPtr tag, out System.IntPtr tag_name);

        /// <summary>
        /// Gets the tag handle from the database.
        /// </summary>
        /// <param name="tag_id">The tag identifier.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_get_tag_from_db")]
        internal static extern MediaContent.MediaContentError GetTagFromDb(int tag_id, out System.IntPtr tag);

        /// <summary>
        /// Adds the media.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="media_id">The media identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_add_media")]
        internal static extern MediaContent.MediaContentError AddMedia(System.IntPtr tag, string media_id);

        /// <summary>
        /// Removes the media.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="media_id">The media identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_remove_media")]
        internal static extern MediaContent.MediaContentError RemoveMedia(System.IntPtr tag, string media_id);

        /// <summary>
        /// Sets the name.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="tag_name">The name.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_set_name")]
        internal static extern MediaContent.MediaContentError SetName(System.IntPtr tag, string tag_name);

        /// <summary>
        /// Updates the tag to database.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_update_to_db")]
        internal static extern MediaContent.MediaContentError UpdateToDb(System.IntPtr tag);

        /// <summary>
        /// Retrieves all tags from the database using filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="callback">The callback function.</param>
        /// <param name="user_data">The user supplied data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_foreach_tag_from_db")]
        internal static extern MediaContent.MediaContentError ForeachTagFromDb(System.IntPtr filter, MediaTagCallback callback, System.IntPtr user_data);

        /// <summary>
        /// Retrieves all media items of specific tag identifier from the database using filter.
        /// </summary>
        /// <param name="tag_id">The tag id .</param>
        /// <param name="filter">The filter.</param>
        /// <param name="callback">The callback function.</param>
        /// <param name="user_data">The user supplied data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_tag_foreach_media_from_db")]
        internal static extern MediaContent.MediaContentError ForeachMediaFromDb(int tag_id, System.IntPtr filter, MediaInfoCallback callback, System.IntPtr user_data);
        #endregion
    }
}
