/*
 * Binds the native media-content library's folder functions: counting folders and their media,
 * cloning and destroying folder handles, reading and changing folder fields, walking folders or a
 * folder's media through callbacks, and querying scan status. Folder handles are plain IntPtr
 * values with no SafeHandle wrapper, so nothing releases them automatically. The two callback
 * delegates are declared Cdecl to match the native side, and a delegate passed to a foreach call
 * must stay referenced until that call returns. Every call reports its outcome through the
 * returned MediaContentError, and out values are only meaningful when it signals success.
 */
using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class Folder
    {
        #region Media Folder Delegate And Handle Declarations
        /// <summary>
        /// Represents media folder information
        /// </summary>
        /// <param name="folderHandle">The media folder handle</param>
        /// <param name="data">The user supplied data</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate bool MediaFolderCallback(System.IntPtr folderHandle, System.IntPtr data);

        /// <summary>
        /// Represents media information
        /// </summary>
        /// <param name="handle">The media handle</param>
        /// <param name="data">The user supplied data</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate bool MediaInfoCallback(System.IntPtr handle, System.IntPtr data);
        #endregion

        /// <summary>
        /// Counts folders matching the filter handle; the count arrives through the out int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_folder_count_from_db")]
        internal static extern MediaContent.MediaContentError GetFolderCountFromDb(System.IntPtr filter, out int folder_count);

        /// <summary>
        /// Counts media inside one folder, naming the folder by its string id and narrowing the
        /// result with the same kind of filter handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_media_count_from_db")]
        internal static extern MediaContent.MediaContentError GetMediaCountFromDb(string folder_id, System.IntPtr filter, out int media_count);

        /// <summary>
        /// Produces a second, independent folder handle in dst, which needs its own Destroy call
        /// alongside the source's.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_clone")]
        internal static extern MediaContent.MediaContentError Clone(out System.IntPtr dst, System.IntPtr src);

        /// <summary>
        /// Takes a raw IntPtr, so passing a handle that was already destroyed is not caught on the
        /// managed side.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_destroy")]
        internal static extern MediaContent.MediaContentError Destroy(System.IntPtr folder);

        /// <summary>
        /// The id comes back as a raw native pointer; the marshaller neither converts nor frees an
        /// out IntPtr, so the caller reads the string from it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_folder_id")]
        internal static extern MediaContent.MediaContentError GetFolderId(System.IntPtr folder, out System.IntPtr folder_id);

        /// <summary>
        /// Same pointer handling as GetFolderId, here for the parent folder's id.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_parent_folder_id")]
        internal static extern MediaContent.MediaContentError GetParentFolderId(System.IntPtr folder, out System.IntPtr parent_folder_id);

        /// <summary>
        /// The path is returned as a native string pointer, not a managed string.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_path")]
        internal static extern MediaContent.MediaContentError GetPath(System.IntPtr folder, out System.IntPtr folderPath);

        /// <summary>
        /// Returns the folder name as a native pointer; read it before the folder handle is
        /// destroyed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_name")]
        internal static extern MediaContent.MediaContentError GetName(System.IntPtr folder, out System.IntPtr folder_name);

        /// <summary>
        /// Reads the folder's modified time straight into a DateTime out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_modified_time")]
        internal static extern MediaContent.MediaContentError GetModifiedTime(System.IntPtr folder, out System.DateTime date);

        /// <summary>
        /// The storage type is marshalled directly as the ContentStorageType enum value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_storage_type")]
        internal static extern MediaContent.MediaContentError GetStorageType(System.IntPtr folder, out MediaContent.ContentStorageType storage_type);

        /// <summary>
        /// Returns the storage id as a native string pointer, which the caller converts.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_storage_id")]
        internal static extern MediaContent.MediaContentError GetStorageId(System.IntPtr folder, out System.IntPtr storage_id);

        /// <summary>
        /// Reads the folder's order as a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_order")]
        internal static extern MediaContent.MediaContentError GetOrder(System.IntPtr folder, out int order);

        /// <summary>
        /// Looks up one folder by its string id and hands back a new raw handle that the caller
        /// must later pass to Destroy.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_folder_from_db")]
        internal static extern MediaContent.MediaContentError GetFolderFromDb(string folder_id, out System.IntPtr folder);

        /// <summary>
        /// Changes the name on the given handle; UpdateToDb takes the same handle to write the
        /// change to the database.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_set_name")]
        internal static extern MediaContent.MediaContentError SetName(System.IntPtr folder, string name);

        /// <summary>
        /// Sets the order on the handle only; it is written back through UpdateToDb like SetName.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_set_order")]
        internal static extern MediaContent.MediaContentError SetOrder(System.IntPtr folder, int order);

        /// <summary>
        /// Writes the handle's current field values, including any set through SetName or SetOrder,
        /// back to the database.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_update_to_db")]
        internal static extern MediaContent.MediaContentError UpdateToDb(System.IntPtr folder);

        #region List Media Folder Methods
        /// <summary>
        /// Retrieves all folders from the database using filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="callback">The callback function.</param>
        /// <param name="user_data">The user supplied data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_foreach_folder_from_db")]
        internal static extern MediaContent.MediaContentError ForeachFolderFromDb(System.IntPtr filter, MediaFolderCallback callback, System.IntPtr user_data);

        /// <summary>
        /// Retrieves all media items of specific folder from the database using filter.
        /// </summary>
        /// <param name="folder_id">The media folder id.</param>
        /// <param name="filter">The filter for retrieving the media items</param>
        /// <param name="callback">The callback function.</param>
        /// <param name="user_data">The user supplied data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_foreach_media_from_db")]
        internal static extern MediaContent.MediaContentError ForeachMediaFromDb(string folder_id, System.IntPtr filter, MediaInfoCallback callback, System.IntPtr user_data);
        #endregion

        /// <summary>
        /// Asks about scanning for a path on a given storage uuid; the status arrives as a
        /// MediaFolderScanStatus value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_folder_get_scan_status")]
        internal static extern MediaContent.MediaContentError GetScanStatus(string storage_uuid, string path, out MediaContent.MediaFolderScanStatus scan_status);

    }
}
