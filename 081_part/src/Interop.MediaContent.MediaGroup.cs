using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class Group
    {
        #region Media Group information Delegate And Handle Declarations
        /// <summary>
        /// Represents media album information
        /// </summary>
        /// <param name="albumHandle">The album handle</param>
        /// <param name="data">The user supplied data</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate bool MediaAlbumCallback(System.IntPtr albumHandle, System.IntPtr data);
        /// <summary>
        /// Represents media information
        /// </summary>
        /// <param name="mediaInformation">The media handle</param>
        /// <param name="data">The user supplied data</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate bool MediaInfoCallback(System.IntPtr mediaInformation, System.IntPtr data);

        /// <summary>
        /// Represents group information
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <param name="data">The user supplied data</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate bool MediaGroupCallback(string groupName, System.IntPtr data);

        /// <summary>
        /// Represents group count information
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <param name="count">The media count of the group</param>
        /// <param name="data">The user supplied data</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate bool MediaGroupAndCountCallback(string groupName, int count, System.IntPtr data);


        #endregion
        #region Media Group Methods
        /// <summary>
        /// These imports set no CallingConvention, so the platform default applies. On Linux that
        /// default is the same Cdecl convention declared on the delegates above.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_get_album_count_from_db")]
        internal static extern MediaContent.MediaContentError MediaAlbumGetAlbumCountFromDb(System.IntPtr filter, out int album_count);

        /// <summary>
        /// Albums are addressed by an int id, unlike folders and faces, which use string ids. Pass
        /// the value read with MediaAlbumGetAlbumId.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_get_media_count_from_db")]
        internal static extern MediaContent.MediaContentError MediaAlbumGetMediaCountFromDb(int album_id, System.IntPtr filter, out int media_count);

        /// <summary>
        /// Album handles are plain IntPtr values with no wrapper. Every handle returned by
        /// MediaAlbumClone or MediaAlbumGetAlbumFromDb needs exactly one call here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_destroy")]
        internal static extern MediaContent.MediaContentError MediaAlbumDestroy(System.IntPtr album);

        /// <summary>
        /// The copy in dst is a new handle owned by the caller and released with MediaAlbumDestroy.
        /// src is left as it was.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_clone")]
        internal static extern MediaContent.MediaContentError MediaAlbumClone(out System.IntPtr dst, System.IntPtr src);

        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_get_album_id")]
        internal static extern MediaContent.MediaContentError MediaAlbumGetAlbumId(System.IntPtr album, out int album_id);

        /// <summary>
        /// Name, artist and album art come back as raw pointers to native strings. The caller
        /// converts each one and then frees it with Interop.Libc.Free.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_get_name")]
        internal static extern MediaContent.MediaContentError MediaAlbumGetName(System.IntPtr album, out System.IntPtr album_name);

        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_get_artist")]
        internal static extern MediaContent.MediaContentError MediaAlbumGetArtist(System.IntPtr album, out System.IntPtr artist);

        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_get_album_art")]
        internal static extern MediaContent.MediaContentError MediaAlbumGetAlbumArt(System.IntPtr album, out System.IntPtr album_art);

        /// <summary>
        /// On success, album is a new handle that the caller owns and must release with
        /// MediaAlbumDestroy.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_get_album_from_db")]
        internal static extern MediaContent.MediaContentError MediaAlbumGetAlbumFromDb(int album_id, out System.IntPtr album);

        /// <summary>
        /// A group name is only meaningful together with the MediaGroupType it was listed under.
        /// Pass the same type to GetMediaCountFromDb and ForeachMediaFromDb as to the call that
        /// produced the name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_group_get_group_count_from_db")]
        internal static extern MediaContent.MediaContentError GetGroupCountFromDb(System.IntPtr filter, MediaContent.MediaGroupType group, out int group_count);

        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_group_get_media_count_from_db")]
        internal static extern MediaContent.MediaContentError GetMediaCountFromDb(string group_name, MediaContent.MediaGroupType group, System.IntPtr filter, out int media_count);

        #region List Media Group Methods
        /// <summary>
        /// Retrieves all albums from the database using filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="callback">The callback function.</param>
        /// <param name="user_data">The user supplied data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_foreach_album_from_db")]
        internal static extern MediaContent.MediaContentError MediaAlbumForeachAlbumFromDb(System.IntPtr filter, MediaAlbumCallback callback, System.IntPtr user_data);

        /// <summary>
        /// Retrieves all media items of specific Album from the database using filter.
        /// </summary>
        /// <param name="albumId">The album Id.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="callback">The callback function.</param>
        /// <param name="user_data">The user supplied data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_album_foreach_media_from_db")]
        internal static extern MediaContent.MediaContentError MediaAlbumForeachMediaFromDb(int albumId, System.IntPtr filter, MediaInfoCallback callback, System.IntPtr user_data);


        /// <summary>
        /// Retrieves all groups of given type from the database using filter.
        /// </summary>
        /// <param name="filter">The filter to list the groups</param>
        /// <param name="group">The media group type</param>
        /// <param name="callback">The callback function</param>
        /// <param name="user_data">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_group_foreach_group_from_db")]
        internal static extern MediaContent.MediaContentError ForeachGroupFromDb(System.IntPtr filter, MediaContent.MediaGroupType group, MediaGroupCallback callback, System.IntPtr user_data);

        /// <summary>
        /// Retrieves all media items of given group from the database using filter.
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <param name="group">The media group type</param>
        /// <param name="filter">The filter to list the groups</param>
        /// <param name="callback">The callback function</param>
        /// <param name="user_data">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_group_foreach_media_from_db")]
        internal static extern MediaContent.MediaContentError ForeachMediaFromDb(string groupName, MediaContent.MediaGroupType group, System.IntPtr filter, MediaInfoCallback callback, System.IntPtr user_data);

        /// <summary>
        /// Retrieves all group named of given type from the database using filter.
        /// </summary>
        /// <param name="filter">The filter to list the groups</param>
        /// <param name="group">The media group type</param>
        /// <param name="callback">The callback function</param>
        /// <param name="user_data">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_group_foreach_group_and_count_from_db")]
        internal static extern MediaContent.MediaContentError ForeachGroupAndCountFromDb(System.IntPtr filter, MediaContent.MediaGroupType group, MediaGroupAndCountCallback callback, System.IntPtr user_data);
        #endregion
        #endregion
    }
}
