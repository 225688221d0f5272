using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class Filter
    {
        #region MediaFilter Methods

        /// <summary>
        /// Allocates the resources for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_create")]
        internal static extern MediaContent.MediaContentError Create(out System.IntPtr filter);

        /// <summary>
        /// Releases the filter resources.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_destroy")]
        internal static extern MediaContent.MediaContentError Destroy(System.IntPtr filter);

        /// <summary>
        /// Sets the offset for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <param name="offset">The offset for the filter</param>
        /// <param name="count">The count for the filter</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_set_offset")]
        internal static extern MediaContent.MediaContentError SetOffset(System.IntPtr filter, int offset, int count);

        /// <summary>
        /// Sets the condition for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <param name="condition">The condition for the filter</param>
        /// <param name="type">The collation type of the condition</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_set_condition")]
        internal static extern MediaContent.MediaContentError SetCondition(System.IntPtr filter, string condition, MediaContent.ContentCollation type);

        /// <summary>
        /// Sets the order for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <param name="order">The order type for the filter</param>
        /// <param name="keyword">The keyword</param>
        /// <param name="type">The collation type of the keyword</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_set_order")]
        internal static extern MediaContent.MediaContentError SetOrder(System.IntPtr filter, MediaContent.ContentOrder order, string keyword, MediaContent.ContentCollation type);

        /// <summary>
        /// Sets the storage for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <param name="storageId">The storage path</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_set_storage")]
        internal static extern MediaContent.MediaContentError SetStorage(System.IntPtr filter, string storageId);

        /// <summary>
        /// Gets the offset for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <param name="offset">The offset for the filter</param>
        /// <param name="count">The count for the filter</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_get_offset")]
        internal static extern MediaContent.MediaContentError GetOffset(System.IntPtr filter, out int offset, out int count);

        /// <summary>
        /// Gets the condition for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <param name="condition">The condition for the filter</param>
        /// <param name="type">The collation type of the condition</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_get_condition")]
        internal static extern MediaContent.MediaContentError GetCondition(System.IntPtr filter, out System.IntPtr condition, out MediaContent.ContentCollation type);

        /// <summary>
        /// Gets the order for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <param name="order">The order type for the filter</param>
        /// <param name="keyword">The keyword</param>
        /// <param name="type">The collation type of the keyword</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_get_order")]
        internal static extern MediaContent.MediaContentError GetOrder(System.IntPtr filter, out MediaContent.ContentOrder order, out System.IntPtr keyword, out MediaContent.ContentCollation type);

        /// <summary>
        /// Gets the storage for filter.
        /// </summary>
        /// <param name="filter">The filter for the media information</param>
        /// <param name="storageId">The storage path</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_filter_get_storage")]
        internal static extern MediaContent.MediaContentError GetStorage(System.IntPtr filter, out System.IntPtr storageId);
        #endregion
    }
}
