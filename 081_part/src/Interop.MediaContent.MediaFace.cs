using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class Face
    {
        #region Media Face methods

        /// <summary>
        /// Clones the face handle.
        /// </summary>
        /// <param name="dst">The destination face handle.</param>
        /// <param name="src">The source face handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_clone")]
        internal static extern MediaContent.MediaContentError Clone(out System.IntPtr dst, System.IntPtr src);

        /// <summary>
        /// Releases the face resources.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_destroy")]
        internal static extern MediaContent.MediaContentError Destroy(System.IntPtr face);

        /// <summary>
        /// Gets the face identifier.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <param name="face_id">The face identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_get_face_id")]
        internal static extern MediaContent.MediaContentError GetFaceId(System.IntPtr face, out System.IntPtr face_id);

        /// <summary>
        /// Gets the media identifier of the face.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <param name="media_id">The media identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_get_media_id")]
        internal static extern MediaContent.MediaContentError GetMediaId(System.IntPtr face, out System.IntPtr media_id);

        /// <summary>
        /// Gets the rectangle of the face.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <param name="rect_x">The x position.</param>
        /// <param name="rect_y">The y position.</param>
        /// <param name="rect_w">The width.</param>
        /// <param name="rect_h">The height.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_get_face_rect")]
        internal static extern MediaContent.MediaContentError GetFaceRect(System.IntPtr face, out int rect_x, out int rect_y, out int rect_w, out int rect_h);

        /// <summary>
        /// Gets the orientation of the face.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <param name="orientation">The orientation.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_get_orientation")]
        internal static extern MediaContent.MediaContentError GetOrientation(System.IntPtr face, out int orientation);

        /// <summary>
        /// Gets the tag of the face.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_get_tag")]
        internal static extern MediaContent.MediaContentError GetTag(System.IntPtr face, out System.IntPtr tag);

        /// <summary>
        /// Creates a face handle for the media.
        /// </summary>
        /// <param name="media_id">The media identifier.</param>
        /// <param name="face">The newly created face handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_create")]
        internal static extern MediaContent.MediaContentError Create(string media_id, out System.IntPtr face);

        /// <summary>
        /// Sets the rectangle of the face.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <param name="rect_x">The x position.</param>
        /// <param name="rect_y">The y position.</param>
        /// <param name="rect_w">The width.</param>
        /// <param name="rect_h">The height.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_set_face_rect")]
        internal static extern MediaContent.MediaContentError SetFaceRect(System.IntPtr face, int rect_x, int rect_y, int rect_w, int rect_h);

        /// <summary>
        /// Sets the orientation of the face.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <param name="orientation">The orientation.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_set_orientation")]
        internal static extern MediaContent.MediaContentError SetOrientation(System.IntPtr face, int orientation);

        /// <summary>
        /// Sets the tag of the face.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_set_tag")]
        internal static extern MediaContent.MediaContentError SetTag(System.IntPtr face, string tag);

        /// <summary>
        /// Inserts the face to the database.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_insert_to_db")]
        internal static extern MediaContent.MediaContentError InsertToDb(System.IntPtr face);

        /// <summary>
        /// Updates the face in the database.
        /// </summary>
        /// <param name="face">The face handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_update_to_db")]
        internal static extern MediaContent.MediaContentError UpdateToDb(System.IntPtr face);

        /// <summary>
        /// Deletes the face from the database.
        /// </summary>
        /// <param name="face_id">The face identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_face_delete_from_db")]
        internal static extern MediaContent.MediaContentError DeleteFromDb(string face_id);
        #endregion
    }
}
