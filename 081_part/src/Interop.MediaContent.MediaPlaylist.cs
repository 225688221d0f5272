using System;
using System.Runtime.InteropServices;
using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class Playlist
    {
        #region Media Playlist Delegate And Handle Declarations
        /// <summary>
        /// Represents playlist information
        /// </summary>
        /// <param name="playListHandle">The playlist handle</param>
        /// <param name="data">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool MediaPlaylistCallback(System.IntPtr playListHandle, System.IntPtr data);
        /// <summary>
        /// Represents playlist member information
        /// </summary>
        /// <param name="playListMemberId">The playlist member identifier</param>
        /// <param name="mediaInformation">The media handle</param>
        /// <param name="data">The user supplied data</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool PlaylistMemberCallback(int playListMemberId, System.IntPtr mediaInformation, System.IntPtr data);
        #endregion
        #region Media Playlist Methods

        /// <summary>
        /// Gets the playlist count from the database.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="playlist_count">The playlist count.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_get_playlist_count_from_db")]
        internal static extern MediaContent.MediaContentError GetPlaylistCountFromDb(System.IntPtr filter, out int playlist_count);

        /// <summary>
        /// Gets the media count from the database.
        /// </summary>
        /// <param name="playlist_id">The playlist id.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="media_count">The media count.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_get_media_count_from_db")]
        internal static extern MediaContent.MediaContentError GetMediaCountFromDb(int playlist_id, System.IntPtr filter, out int media_count);

        /// <summary>
        /// Inserts the playlist information to the database.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="playlist">The playlist handle for newly created entry in the db</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_insert_to_db")]
        internal static extern MediaContent.MediaContentError InsertToDb(string name, out System.IntPtr playlist);

        /// <summary>
        /// Deletes a playlist information from the database.
        /// </summary>
        /// <param name="playlist_id">The playlist identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_delete_from_db")]
        internal static extern MediaContent.MediaContentError DeleteFromDb(int playlist_id);

        /// <summary>
        /// Gets a playlist handle from the database using playlist_id.
        /// </summary>
        /// <param name="playlist_id">The playlist identifier.</param>
        /// <param name="playlist">The playlist handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_get_playlist_from_db")]
        internal static extern MediaContent.MediaContentError GetPlaylistFromDb(int playlist_id, out System.IntPtr playlist);

        /// <summary>
        /// Releases the playlist resources.
        /// </summary>
        /// <param name="playlist">The playlist.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_destroy")]
        internal static extern MediaContent.MediaContentError Destroy(System.IntPtr playlist);

        /// <summary>
        /// Clones the playlist handle.
        /// </summary>
        /// <param name="dst">The destination playlist handle.</param>
        /// <param name="src">The source playlist handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_clone")]
        internal static extern MediaContent.MediaContentError Clone(out System.IntPtr dst, System.IntPtr src);

        /// <summary>
        /// Gets the playlist identifier.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="playlist_id">The playlist identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_get_playlist_id")]
        internal static extern MediaContent.MediaContentError GetPlaylistId(System.IntPtr playlist, out int playlist_id);

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="playlist_name">The name.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_get_name")]
        internal static extern MediaContent.MediaContentError GetName(System.IntPtr playlist, out System.IntPtr playlist_name);

        /// <summary>
        /// Replaces the playlist name with new one.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="playlist_name">The  playlist Name.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_set_name")]
        internal static extern MediaContent.MediaContentError SetName(System.IntPtr playlist, string playlist_name);

        /// <summary>
        /// Gets the thumbnail path.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="thumbnailPath">The path.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_get_thumbnail_path")]
        internal static extern MediaContent.MediaContentError GetThumbnailPath(System.IntPtr playlist, out System.IntPtr thumbnailPath);

        /// <summary>
        /// Sets the thumbnail path.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="filePath">The thumbnail path.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_set_thumbnail_path")]
        internal static extern MediaContent.MediaContentError SetThumbnailPath(System.IntPtr playlist, string filePath);

        /// <summary>
        /// Sets the play order.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="playlist_member_id">The playlist member identifier to set member order.</param>
        /// <param name="play_order">The play order.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_set_play_order")]
        internal static extern MediaContent.MediaContentError SetPlayOrder(System.IntPtr playlist, int playlist_member_id, int play_order);

        /// <summary>
        /// Adds the media.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="media_id">The media identifier.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_add_media")]
        internal static extern MediaContent.MediaContentError AddMedia(System.IntPtr playlist, string media_id);

        /// <summary>
        /// Removes the media.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="playlist_member_id">The playlist member identifier to remove member from playlist.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_remove_media")]
        internal static extern MediaContent.MediaContentError RemoveMedia(System.IntPtr playlist, int playlist_member_id);

        /// <summary>
        /// Gets the play order of playlist member.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="playlist_member_id">The playlist member identifier to get member order.</param>
        /// <param name="play_order">The play order.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_get_play_order")]
        internal static extern MediaContent.MediaContentError GetPlayOrder(System.IntPtr playlist, int playlist_member_id, out int play_order);

        /// <summary>
        /// Updates playlist to the database.
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_update_to_db")]
        internal static extern MediaContent.MediaContentError UpdateToDb(System.IntPtr playlist);

        /// <summary>
        /// Import the playlist from a .plst file to the database. (After registering .plst file loaction to the database).
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="playlist_name">Name of the playlist.</param>
        /// <param name="playlist">The playlist handle.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_import_from_file")]
        internal static extern MediaContent.MediaContentError ImportFromFile(string path, string playlist_name, out System.IntPtr playlist);

        /// <summary>
        /// Exports the playlist to the .plst file. (After registering .plst file loaction to the database).
        /// </summary>
        /// <param name="playlist">The playlist handle.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_export_to_file")]
        internal static extern MediaContent.MediaContentError ExportToFile(System.IntPtr playlist, string filePath);

        /// <summary>
        /// Foreach playlist from database.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="user_data">The user data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_foreach_playlist_from_db")]
        internal static extern MediaContent.MediaContentError ForeachPlaylistFromDb(System.IntPtr filter, MediaPlaylistCallback callback, System.IntPtr user_data);
        /// <summary>
        /// Foreach playlist member from database.
        /// </summary>
        /// <param name="playlist_id">The playlist idendifier.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="user_data">The user data.</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [System.Runtime.InteropServices.DllImport(Interop.Libraries.MediaContent, EntryPoint = "media_playlist_foreach_media_from_db")]
        internal static extern MediaContent.MediaContentError ForeachMediaFromDb(int playlist_id, System.IntPtr filter, PlaylistMemberCallback callback, System.IntPtr user_data);

        #endregion
    }
}
