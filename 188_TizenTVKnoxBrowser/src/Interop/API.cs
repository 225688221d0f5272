using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.KnoxBrowser.Interop
{
    /// <summary>
    /// Class for invoking P/Invoke in KnoxBrowser Interop
    /// </summary>
    internal static class API
    {
        /// <summary>
        /// An absolute path, so no library search is done. If the file is absent, the first call
        /// throws DllNotFoundException, which the BookmarkManager constructor turns into
        /// PlatformNotSupportedException. Bookmark and the delegates below are marshaled by the
        /// runtime's default rules, so the native layouts must match their field and parameter
        /// order.
        /// </summary>
        private const string LibraryPath = "/usr/lib/libknox-browser-tv-api.so";

        /// <summary>
        /// Creates bookmark manager.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "CreateBookmarkManager")]
        public static extern IntPtr CreateBookmarkManager(IntPtr bookmarkListUpdateEnventHandler);

        /// <summary>
        /// Retrieve bookmark list.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "GetBookmarkList")]
        public static extern void GetBookmarkList(IntPtr bookmarkManager, AddToContainerHandler addToContainer);

        /// <summary>
        /// Set the SSO user id to the bookmark manager.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "SetSSOUserID")]
        public static extern void SetSSOUserID(IntPtr bookmarkManager, string id);

        /// <summary>
        /// Destroy bookmark manager.
        /// </summary>
        [DllImport(LibraryPath, EntryPoint = "DestroyBookmarkManager")]
        public static extern void DestroyBookmarkManager(IntPtr bookmarkManager);

        /// <summary>
        /// Delegate that is used for add bookmark to container.
        /// </summary>
        public delegate void AddToContainerHandler(Bookmark bookmark);
        /// <summary>
        /// Delegate that is used for bookmark list updated envent.
        /// </summary>
        public delegate void BookmarkListUpdateEventHandler(IntPtr bookmarkManager);
    }
}
