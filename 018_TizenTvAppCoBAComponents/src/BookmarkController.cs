/*
 * Keeps a process-wide cache of bookmark titles and URLs fed by a BookmarkManager, and tells one
 * registered listener when the cache changes. Init must run first. It stores the listener and
 * creates the manager with HandleUpdateBookmarkListEvent as its handler, and both later entry
 * points return early while the manager is null. SetSSOUserID passes the current login ID to the
 * manager. The handler rebuilds BookmarkList and posts the listener through FSEventManager when
 * the app is resumed; otherwise it raises isNeedUpdateBookmark.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.KnoxBrowser;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components {

  /// <summary>
  /// Title/URL pair copied from each Bookmark the manager reports; both fields default to empty
  /// strings rather than null.
  /// </summary>
  public class BookmarkData {
    public string title = "";
    public string url = "";
  };

  public static class BookmarkController {
    static BookmarkManager bookmarkManager = null;
    static SSOUtil ssoutil = new SSOUtil();
    /// <summary>
    /// Last login ID passed to the manager; null and empty count as the same signed-out state when
    /// compared.
    /// </summary>
    static string ssoID = "";
    /// <summary>
    /// Starts true so the first SetSSOUserID call always forwards the ID, even when it has not
    /// changed.
    /// </summary>
    static bool isNeedUpdateBookmark = true;

    public delegate void BookmarkUpdateHandler();
    static BookmarkUpdateHandler BookmarkUpdateCb = null;

    /// <summary>
    /// Cleared and refilled whole on every update, never merged; SetSSOUserID also empties it
    /// before sending a new user to the manager.
    /// </summary>
    public static List<BookmarkData> BookmarkList { get; set; } = new List<BookmarkData>();

    public static int GetBookmarkCount() {
      return BookmarkList.Count;
    }

    /// <summary>
    /// Devices without the bookmark feature leave the manager null, which turns the other entry
    /// points into no-ops. A second call replaces the listener but keeps the existing manager.
    /// </summary>
    public static void Init(BookmarkUpdateHandler bookmarkUpdateCb) {
      if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.FN_SUPPORT_BOOKMARK)) {
        FSLogger.Error("LFD & Hotel_TV, do not support bookmark");
        return;
      }

      FSLogger.Debug("Init >>");
      BookmarkUpdateCb = bookmarkUpdateCb;
      if (bookmarkManager == null) {
        bookmarkManager = new BookmarkManager(HandleUpdateBookmarkListEvent);
      }
    }

    static void HandleUpdateBookmarkListEvent(List<Bookmark> items) {
      if (bookmarkManager == null) {
        FSLogger.Error("LFD & Hotel_TV, do not support bookmark");
        return;
      }

      FSLogger.Debug(string.Format("HandleUpdateBookmarkListEvent >> before items count : {0}", items.Count));

      BookmarkList.Clear();

      foreach (Bookmark bookmark in items) {
        FSLogger.Debug("bookmark.title " + bookmark.title + ", bookmark.url " + bookmark.url);
        BookmarkData data = new BookmarkData {
          title = bookmark.title,
          url = bookmark.url
        };
        BookmarkList.Add(data);
      }
      // Both branches act the same and only the log line differs. When the listener is missing or
      // the app is not resumed, the flag makes the next SetSSOUserID call forward the ID again.
      if (ResourcePConScreen.workMode) {
        FSLogger.Debug(string.Format("HandleUpdateBookmarkListEvent >> after items count : {0} , CurrentState.IsResume: {1}", items.Count, CurrentState.IsResume));
        if (BookmarkUpdateCb != null && CurrentState.IsResume) {
          FSEventManager.Send<FSEventManager.Object>((obj) => {
            BookmarkUpdateCb();
          }, null, FSEventManager.Priority.NORMAL);
        }
        else {
          isNeedUpdateBookmark = true;
        }
      }
      else {
        FSLogger.Debug(string.Format("HandleUpdateBookmarkListEvent >> after items count : {0}", items.Count));

        if (BookmarkUpdateCb != null && CurrentState.IsResume) {
          FSEventManager.Send<FSEventManager.Object>((obj) => {
            BookmarkUpdateCb();
          }, null, FSEventManager.Priority.NORMAL);
        }
        else {
          isNeedUpdateBookmark = true;
        }
      }
    }

    public static void SetSSOUserID() {
      if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.FN_SUPPORT_BOOKMARK)) {
        //nothing.
        return;
      }

      if (bookmarkManager == null) {
        FSLogger.Error("LFD & Hotel_TV, do not support bookmark");
        return;
      }

      string current_ssoID = ssoutil.GetLoginID();
      FSLogger.Debug(string.Format("ssoid change {0} >> {1} or isNeedUpdateBookmark is true >> {2}", ssoID, current_ssoID, isNeedUpdateBookmark));

      // IDs count as unchanged when both are null or empty, or when they are equal strings. For
      // example, stored "" with current null is unchanged, but stored "" with current "u1" is
      // changed.
      if (!(string.IsNullOrEmpty(current_ssoID) == string.IsNullOrEmpty(ssoID) && (current_ssoID == null || current_ssoID.Equals(ssoID))) || isNeedUpdateBookmark) {
        isNeedUpdateBookmark = false;
        BookmarkList.Clear();
        ssoID = current_ssoID;
        FSLogger.Debug("bookmarkManager.SetSSOUserID >> " + ssoID);
        bookmarkManager.SetSSOUserID(ssoID);
      }
      else if (string.IsNullOrEmpty(current_ssoID) && string.IsNullOrEmpty(ssoID) && (isNeedUpdateBookmark == false) && GetBookmarkCount() > 0) {
        BookmarkList.Clear();
        FSEventManager.Send<FSEventManager.Object>((obj) => {
          BookmarkUpdateCb();
        }, null, FSEventManager.Priority.NORMAL);
      }
    }
  }
}
