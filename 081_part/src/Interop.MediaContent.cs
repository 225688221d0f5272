using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class Content
    {
        #region Content's Delegate And Handle Declarations
        /// <summary>
        /// Represents type of callback function invoked when media scanning in media content has been completed.
        /// </summary>
        /// <param name="error">This function returns error value from media content</param>
        /// <param name="data">This is user data supplied to registered callback function</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate void MediaScanCompletedCallback(MediaContent.MediaContentError error, System.IntPtr data);
        /// <summary>
        /// Represents type of callback function invoked when media scanning in media content has been completed.
        /// </summary>
        /// <param name="error">This function returns error value from media content</param>
        /// <param name="complete_phase">The phase of the scan that has been completed</param>
        /// <param name="data">This is user data supplied to registered callback function</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate void MediaScanCompletedCallbackV2(MediaContent.MediaContentError error, MediaContent.MediaContentCompletePhase complete_phase, System.IntPtr data);

        /// <summary>
        /// Represents type of callback function when a specific media item inserted, updated or deleted in database.
        /// </summary>
        /// <param name="error">This function returns error value from media content.</param>
        /// <param name="pid">Process Identifier value that is caused for this event</param>
        /// <param name="updateItem">Item value that item is item, file or all</param> 
        /// <param name="updateType">Update value that type of event is insert, update or delete event.</param>
        /// <param name="mediaType">Media value that type of media is image, video, music or other file</param>
        /// <param name="uuid">UUID value that is storage ID of media item</param>
        /// <param name="filePath">Filepath that is to be updated</param>
        /// <param name="mimeType">mimeType that is the type of media</param>
        /// <param name="data">This is user data supplied to registered callback function</param>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate void MediaContentDBUpdatedCallback(MediaContent.MediaContentError error, int pid, MediaContent.MediaContentUpdateItemType updateItem,
                                                            MediaContent.MediaContentDBUpdateType updateType, MediaContent.MediaContentType mediaType, string uuid,
                                                            string filePath, string mimeType, System.IntPtr data);

        #endregion
        #region Media Content Methods
        /// <summary>
        /// Connect to the media content client.
        /// </summary>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_content_connect")]
        internal static extern MediaContent.MediaContentError Connect();

        /// <summary>
        /// Disconnect to the media content client.
        /// </summary>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_content_disconnect")]
        internal static extern MediaContent.MediaContentError Disconnect();

        /// <summary>
        /// Checks whether a file that is to be updated in another process (such as Contacts or Telephony).
        /// In efl application, if the file that has an UUID is modified, it is necessary to ensure that it is updated in media-server before use it.
        /// So that this function must be called before file operation.
        /// Caution: This function can slow down the performance of UI objects(including popup) so it would be better to call it BEFORE creating popup.
        /// </summary>
        /// <param name="filePath">Filepath that is to be updated</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_content_scan_file")]
        internal static extern MediaContent.MediaContentError ScanFile(string filePath);

        /// <summary>
        /// Requests cancelation of the media scanning in background (which is requested using media_content_scan_folder).
        /// </summary>
        /// <param name="folderPath">The folder path</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_content_cancel_scan_folder")]
        internal static extern MediaContent.MediaContentError CancelScanFolder(string folderPath);

        /// <summary>
        /// This function requests scanning of a folder on device. Scanning runs asynchronously; when scanning completes, then the function gets called which is set by media_content_set_scan_completed_cb. Please make sure that connection was already established with the server before calling this function.
        /// </summary>
        /// <param name="folderPath">The path of folder to scan</param>
        /// <param name="is_recursive">True if recursive scan required for all the files inside the folder, false if recurssion is not required</param>
        /// <param name="scanCompletedCallback">Method delegate to be called once scan is completed.</param>
        /// <param name="userData">Data passed by the user.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_content_scan_folder")]
        internal static extern MediaContent.MediaContentError ScanFolder(string folderPath, bool is_recursive, MediaScanCompletedCallback scanCompletedCallback, System.IntPtr userData);

        /// <summary>
        /// Adds a callback function to be called on updating any media item.
        /// </summary>
        /// <param name="mediaContentDBUpdatedCallback">Method delegate to be called if any item is updated.</param>
        /// <param name="userData">Data passed by the user.</param>
        /// <param name="noti_handle">Native handle of registered callback</param> 
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_content_add_db_updated_cb")]
        internal static extern MediaContent.MediaContentError AddDbUpdatedCb(MediaContentDBUpdatedCallback mediaContentDBUpdatedCallback, System.IntPtr userData, out System.IntPtr noti_handle);

        /// <summary>
        /// Removes a callback function to be called on updating any media item.
        /// </summary>
        /// <param name="noti_handle">Native handle of callback function that is to be removed</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_content_remove_db_updated_cb")]
        internal static extern MediaContent.MediaContentError RemoveDbUpdatedCb(System.IntPtr noti_handle);

        /// <summary>
        /// This function requests scanning of a folder on device. Scanning runs asynchronously;
        /// when scanning completes, then the function gets called which is set by media_content_set_scan_completed_cb_v2.
        /// This function will call the completed cb at the end of each phase (including metadata extracting phase)
        /// Please make sure that connection was already established with the server before calling this function.
        /// </summary>
        /// <param name="path">The path of folder to scan</param>
        /// <param name="is_recursive">True if recursive scan required for all the files inside the folder, false if recurssion is not required</param>
        /// <param name="scanCompletedCallback">Method delegate to be called once scan is completed.</param>
        /// <param name="user_data">Data passed by the user.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_content_scan_folder_v2")]
        internal static extern MediaContent.MediaContentError ScanFolderV2(string path, bool is_recursive, MediaScanCompletedCallbackV2 scanCompletedCallback, System.IntPtr user_data);
        #endregion
    }
}
