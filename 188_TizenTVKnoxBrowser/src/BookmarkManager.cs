/*
 * Wraps a native bookmark manager. The constructor passes the native library a callback pointer;
 * when the native side signals a change, OnBookmarkListUpdated collects the current bookmarks into
 * a list and hands it to the caller's handler. SetSSOUserID forwards an ID to the same native
 * handle, and the finalizer destroys that handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace Tizen.TV.KnoxBrowser
{
    /// <summary>
    /// To retrieve KNOX bookmarks and detect bookmark change
    /// </summary>
    public class BookmarkManager
    {
        /// <summary>
        /// Delegate that is used for bookmark list update.
        /// </summary>
        public delegate void BookmarkListUpdateEventHandler(List<Bookmark> bookmarkList);
        private const string LogTag = "Tizen.TV.KnoxBrowser";
        private readonly BookmarkListUpdateEventHandler _bookmarkListUpdateEnventHandler;
        /// <summary>
        /// Held in a field so the delegate stays reachable for the garbage collector while native
        /// code keeps its function pointer.
        /// </summary>
        private readonly Interop.API.BookmarkListUpdateEventHandler _bookmarkListUpdateEnventHandlerInterop;
        private readonly IntPtr _bookmarkManager = IntPtr.Zero;

        /// <summary>
        /// Constructor of BookmarkManager
        /// </summary>
        public BookmarkManager(BookmarkListUpdateEventHandler bookmarkListUpdateEnventHandler)
        {
            Log.Info(LogTag, string.Empty);
            _bookmarkListUpdateEnventHandler = bookmarkListUpdateEnventHandler;
            _bookmarkListUpdateEnventHandlerInterop = OnBookmarkListUpdated;
            try
            {
                _bookmarkManager = Interop.API.CreateBookmarkManager(Marshal.GetFunctionPointerForDelegate(_bookmarkListUpdateEnventHandlerInterop));
            }
            catch (DllNotFoundException e)
            {
                Log.Error(LogTag, e.Message);
                // A missing native library is reported as PlatformNotSupportedException, with the
                // original exception kept as the inner one.
                throw new PlatformNotSupportedException("The platform not supported", e);
            }
        }

        /// <summary>
        /// Set SSO user ID for SSO login
        /// </summary>
        public void SetSSOUserID(string id)
        {
            Log.Info(LogTag, string.Empty);
            Interop.API.SetSSOUserID(_bookmarkManager, id);
        }

        ~BookmarkManager()
        {
            Log.Info(LogTag, string.Empty);
            // The handle stays zero when construction threw, so there is nothing to destroy.
            if (_bookmarkManager == IntPtr.Zero)
            {
                return;
            }
            Interop.API.DestroyBookmarkManager(_bookmarkManager);
        }

        private void OnBookmarkListUpdated(IntPtr bookmarkManager)
        {
            Log.Info(LogTag, string.Empty);
            var bookmarkList = new List<Bookmark>();
            // The native call fills the list by invoking the list's Add delegate for each
            // bookmark.
            Interop.API.GetBookmarkList(bookmarkManager, bookmarkList.Add);
            foreach (var bookmark in bookmarkList)
            {
                Log.Info(LogTag, bookmark.title);
            }
            _bookmarkListUpdateEnventHandler.Invoke(bookmarkList);
            Log.Info(LogTag, string.Empty);
        }


    }
}
