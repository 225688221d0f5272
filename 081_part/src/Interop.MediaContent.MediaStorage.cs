using System;
using System.Runtime.InteropServices;
using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class Storage
    {
        #region Media Storage Delegate And Handle Declarations

        /// <summary>
        /// Represents media Storage information
        /// </summary>
        /// <param name="mediaStorageHandle">The media storage handle</param>
        /// <param name="data">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool MediaStorageCallback(System.IntPtr mediaStorageHandle, System.IntPtr data);
        /// <summary>
        /// Represents media information
        /// </summary>
        /// <param name="mediaInformation">The media handle</param>
        /// <param name="data">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool MediaInfoCallback(System.IntPtr mediaInformation, System.IntPtr data);


        #endregion
        #region Media Storage Methods
        /// <summary>
        /// Gets the storage information from the database.
        /// </summary>
        /// <param name="storage_id">The storage id.</param>
        /// <param name="storage">The output storage handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_get_storage_info_from_db")]
        internal static extern MediaContent.MediaContentError GetStorageInfoFromDb(string storage_id, out System.IntPtr storage);
        /// <summary>
        /// Gets the storage count from the database.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="storage_count">The storage count.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_get_storage_count_from_db")]
        internal static extern MediaContent.MediaContentError GetStorageCountFromDb(System.IntPtr filter, out int storage_count);

        /// <summary>
        /// Gets the media count from the database.
        /// </summary>
        /// <param name="storage_id">The storage id.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="media_count">The media count.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_get_media_count_from_db")]
        internal static extern MediaContent.MediaContentError GetMediaCountFromDb(string storage_id, System.IntPtr filter, out int media_count);

        /// <summary>
        /// Releases the media storage resources.
        /// </summary>
        /// <param name="storage">The storage handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_destroy")]
        internal static extern MediaContent.MediaContentError Destroy(System.IntPtr storage);

        /// <summary>
        /// Clones the media storage handle.
        /// </summary>
        /// <param name="dst">The destination handle.</param>
        /// <param name="src">The source handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_clone")]
        internal static extern MediaContent.MediaContentError Clone(out System.IntPtr dst, System.IntPtr src);

        /// <summary>
        /// Gets the storage id from the media storage handle.
        /// </summary>
        /// <param name="storage">The storage handle.</param>
        /// <param name="storage_id">The output storage id.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_get_id")]
        internal static extern MediaContent.MediaContentError GetId(System.IntPtr storage, out System.IntPtr storage_id);

        /// <summary>
        /// Gets the name from the media storage handle.
        /// </summary>
        /// <param name="storage">The storage handle.</param>
        /// <param name="storage_name">The output storage name.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_get_name")]
        internal static extern MediaContent.MediaContentError GetName(System.IntPtr storage, out System.IntPtr storage_name);

        /// <summary>
        /// Gets the path from the media storage handle.
        /// </summary>
        /// <param name="storage">The storage handle.</param>
        /// <param name="storage_path">The output storage path.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_get_path")]
        internal static extern MediaContent.MediaContentError GetPath(System.IntPtr storage, out System.IntPtr storage_path);

        /// <summary>
        /// Gets the type from the media storage handle.
        /// </summary>
        /// <param name="storage">The storage handle.</param>
        /// <param name="storage_type">The output storage type.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_get_type")]
        internal static extern MediaContent.MediaContentError GetType(System.IntPtr storage, out MediaContent.ContentStorageType storage_type);

        /// <summary>
        /// Retrieves all media Storage information using foreach functionality.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="user_data">The user data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_foreach_storage_from_db")]
        internal static extern MediaContent.MediaContentError ForeachStorageFromDb(System.IntPtr filter, MediaStorageCallback callback, System.IntPtr user_data);

        /// <summary>
        /// Retrieves all media items of given storage from the database using filter.
        /// </summary>
        /// <param name="storage_id">The storage id</param>
        /// <param name="filter">The filter to list the groups</param>
        /// <param name="callback">The callback function</param>
        /// <param name="user_data">The user supplied data</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_foreach_media_from_db")]
        internal static extern MediaContent.MediaContentError ForeachMediaFromDb(string storage_id, System.IntPtr filter, MediaInfoCallback callback, System.IntPtr user_data);

        /// <summary>
        /// Retrieves the scan status.
        /// </summary>
        /// <param name="storage_id">The storage id</param>
        /// <param name="status">The status</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_storage_get_scan_status")]
        internal static extern MediaContent.MediaContentError GetScanStatus(string storage_id, out MediaContent.MediaStorageScanStatus status);
        #endregion
    }
}
