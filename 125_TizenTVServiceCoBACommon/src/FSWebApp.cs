/*
 * Wraps a shared downloadable-app database to answer per-app questions: whether the app is on USB,
 * whether it is locked, whether it needs uninstalling, its title and whether it exists. It can
 * also start an uninstall, resolve local icon file paths and fetch icons from a URL template.
 * Every public method and constructor first calls FSPrivilegeUtil.PrivilegeChecker. The query
 * methods look the app up through the single static appDB and turn lookup exceptions into neutral
 * answers (false, empty string or null) with a log line. AddToHome chains
 * GetAppInfoByStoreIdOrAppId into GetWasIcon to build a launcher tile's title, type and two icon
 * paths. RequestIcon fills an Icons object and hands three downloads to FSFileDownloader.
 */
using System;
using System.IO;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// This is class about FSWebApp.
    /// </summary>
    public sealed class FSWebApp
    {
        /// <summary>
        /// Created once when the class is first used and shared by every static method here; no
        /// method replaces or disposes it.
        /// </summary>
        static AppDB appDB = new AppDB();

        /// <summary>
        /// This is class about Icons.
        /// </summary>
        public class Icons
        {
            /// <summary>
            /// This is class about icon.
            /// </summary>
            public class Icon
            {
                /// <summary>
                /// Icon path.
                /// </summary>
                public string icon;

                /// <summary>
                /// Icon's file download result listener.
                /// </summary>
                public FSFileDownloader.FSResult listener;

                /// <summary>
                /// Constructs icon.
                /// </summary>
                public Icon(FSFileDownloader.FSResult listener = null)
                {
                    // A null listener, the default, is stored as is and later passed unchanged to
                    // DownloadInBackground by RequestIcon; the icon path stays null until
                    // RequestIcon sets it.
                    FSPrivilegeUtil.PrivilegeChecker();
                    this.listener = listener;
                }
            }

            /// <summary>
            /// All three slots must be non-null before RequestIcon runs, since it writes each
            /// slot's icon path and reads its listener.
            /// </summary>
            public Icon normal;
            public Icon focused;
            public Icon accelerator;

            /// <summary>
            /// Filled by RequestIcon with the source template after its {w} and {h} placeholders
            /// are replaced by that slot's pixel size.
            /// </summary>
            public string normalUrl;
            public string focusedUrl;
            public string acceleratorUrl;

            /// <summary>
            /// Stores the given Icon references directly; nulls are accepted here but make
            /// RequestIcon throw.
            /// </summary>
            public Icons(Icon normal, Icon focused, Icon accelerator)
            {
                FSPrivilegeUtil.PrivilegeChecker();
                this.normal = normal;
                this.focused = focused;
                this.accelerator = accelerator;
            }
        }

        /// <summary>
        /// Icon size type (default type is WasLauncherNormalSize)
        /// </summary>
        public enum WasIconType
        {
            /// <summary>
            /// WasLauncherNormalSize
            /// </summary>
            WasLauncherNormalSize,

            /// <summary>
            /// WasLauncherFocusedSize
            /// </summary>
            WasLauncherFocusedSize,

            /// <summary>
            /// WasAcceleratorNormalSize
            /// </summary>
            WasAcceleratorNormalSize,
            /// <summary>
            /// From here down, every name is an alias with the same underlying value as one of the
            /// first three members, so it lands in the same case of GetWasIcon's switch; for
            /// example FOCUSED equals WasLauncherFocusedSize and resolves to 152x152.png when the
            /// resolution is Image2K.
            /// </summary>
            LauncherUnfocused = WasLauncherNormalSize,
            LauncherFocused = WasLauncherFocusedSize,
            ATTRIBUTE_UNFOCUSED = WasLauncherNormalSize,
            ATTRIBUTE_FOCUSED = WasLauncherFocusedSize,
            NORMAL = WasLauncherNormalSize,
            WasIconType_320x180 = WasLauncherNormalSize,
            // The my-apps list icon (167's ResourceMVCamera): the launcher's normal size.
            MYAPPLIST_NORMAL = WasLauncherNormalSize,
            // The names the multi-view plug-in (037) uses.
            BASIC = WasLauncherNormalSize,
            List = WasLauncherNormalSize,
            // The names the hotel first screen (031) uses for the launcher tile's two icons.
            FOCUSED = WasLauncherFocusedSize,
            UNFOCUSED = WasLauncherNormalSize,
        }


        /// <summary>
        /// Indicates whether Downloadable App is USB app.
        /// </summary>
        /// <param name="storedId">Storedid of DownloadableApp</param>
        /// <returns>USB app or not</returns>
        public static bool IsUSBApp(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // The CheckTime scope wraps only the lookup. A DownLoadableAppException is logged at
            // debug level and gives false; any other exception is logged in full and falls through
            // to the final return.
            using (new CheckTime("IsUSBApp[" + storedId + "]"))
            {
                try
                {
                    DownloadableApp downloadableApp = appDB.GetDownloadableApp(storedId);
                    FSLogger.DebugC("storedId:%s1, IsUSBApp: %s2", storedId, downloadableApp.IsUSBApp ? "T" : "F");
                    return downloadableApp.IsUSBApp;
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.DebugC("MESSAGE:%s1", e.Message);
                    return false;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            // Reached only when an exception other than DownLoadableAppException was caught inside
            // the timed scope.
            return false;
        }

        /// <summary>
        /// Indicates whether Downloadable App is locked or not
        /// </summary>
        /// <param name="storedId">Storedid of DownloadableApp</param>
        /// <returns>locked or not</returns>
        public static bool IsLocked(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            bool parentalLock;
            // The global parental-lock setting gates the per-app flag: while it is off, every app
            // reports unlocked and the database is not queried at all.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.ParentalLock, out parentalLock);
            FSLogger.DebugC("parentalLock : %s1", parentalLock ? "T" : "F");
            if (parentalLock == false)
            {
                return false;
            }

            using (new CheckTime("IsLocked[" + storedId + "]"))
            {
                try
                {
                    DownloadableApp downloadableApp = appDB.GetDownloadableApp(storedId);
                    FSLogger.DebugC("storedId:%s1, IsLocked: %s2", storedId, downloadableApp.IsLocked ? "T" : "F");
                    // Only reached with parental lock on, so the answer is the app record's own
                    // IsLocked flag.
                    return downloadableApp.IsLocked;
                }
                catch (DownLoadableAppException)
                {
                    FSLogger.DebugC("%s1 occur exception", storedId);
                    return false;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            // Reached only after a general exception inside the timed lookup; a failed lookup
            // reads as unlocked.
            return false;
        }

        /// <summary>
        /// Indicates whether application needs to be uninstalled.
        /// </summary>
        /// <param name="storedId">Storedid of DownloadableApp</param>
        /// <returns>Whether uninstall is needed or not</returns>
        public static bool IsNeedToUninstall(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // Same error mapping as IsUSBApp but without timing, so any failure reads as no
            // uninstall needed.
            try
            {
                DownloadableApp downloadableApp = appDB.GetDownloadableApp(storedId);
                FSLogger.DebugC("storedId:%s1, IsNeedUninstall: %s2", storedId, downloadableApp.IsNeedUninstall ? "T" : "F");
                return downloadableApp.IsNeedUninstall;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }

        /// <summary>
        /// Gets title.
        /// </summary>
        /// <param name="storedId">Storedid of DownloadableApp</param>
        /// <returns>Download application's title</returns>
        public static string Title(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            try
            {
                // Both failure paths give an empty string rather than null; on success the
                // record's Title is returned unchanged.
                DownloadableApp downloadableApp = appDB.GetDownloadableApp(storedId);
                FSLogger.DebugC("storedId:%s1, Title:%s2", storedId, downloadableApp.Title);
                return downloadableApp.Title;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
                return "";
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return "";
        }

        /// <summary>
        /// Starts to uninstall Application.
        /// </summary>
        /// <param name="storedId">Storedid of DownloadableApp</param>
        public static void Uninstall(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            try
            {
                FSLogger.DebugC("storedId: %s1", storedId);

                // A fresh AppManager and InstallControl are built on every call, keyed by the
                // given stored id.
                AppManager am = new AppManager();

                InstallControl installControl = new InstallControl(storedId);

                // The request is handed off with installNotify as its callback, and this method
                // returns nothing, so the caller gets no progress or error code from it.
                am.Uninstall(installControl, installNotify);
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Callback for uninstall events; its empty body ignores every event type, progress value
        /// and error code.
        /// </summary>
        private static void installNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
        }

        /// <summary>
        /// Checks whether app is exist or not with storedid.
        /// </summary>
        /// <param name="storedId">Storedid of DownloadableApp</param>
        public static bool CheckExistApp(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            try
            {
                string appId = appDB.GetAppId(storedId);
                FSLogger.DebugC("storedId: %s1/appId: %s2", storedId, appId);
                // Existence is judged by the app id that appDB maps the stored id to: a null or
                // empty id means absent, and so does any exception.
                if (string.IsNullOrEmpty(appId))
                {
                    return false;
                }
                return true;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Gets download application's info.
        /// </summary>
        /// <param name="storeId">Storedid of DownloadableApp</param>
        /// <returns>download application's info or null</returns>
        public static DownloadableApp GetAppInfoByStoreIdOrAppId(string storeId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            try
            {
                // The lookup runs inside a CheckDeadlock scope; returning from inside the using
                // still disposes the scope before the value leaves.
                using (new CheckDeadlock("Get WAS DB"))
                {
                    DownloadableApp downloadableApp = appDB.GetDownloadableApp(storeId);
                    FSLogger.DebugC("AppId:%s1, storedId:%s2", downloadableApp.AppId, storeId);
                    return downloadableApp;
                }
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
                // Null stands for a failure of any kind, which AddToHome checks for.
                return null;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Gets WasIcon path.
        /// </summary>
        /// <param name="wasAppInfo">Download application's info.</param>
        /// <param name="type">Indicates the size of the icon image, default type is WasLauncherNormalSize </param>
        public static string GetWasIcon(DownloadableApp wasAppInfo, WasIconType type)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            string retPath = "";

            // Null app info or an empty FirstscreenIconDir gives an empty string. Otherwise the
            // file name comes from the icon type and FSSystemProperty.Resolution, and any
            // resolution other than Image2K is treated as 4K.
            if (wasAppInfo == null)
            {
                return "";
            }
            else
            {
                FSLogger.DebugC("GetWasIcon 2");
                if (string.IsNullOrEmpty(wasAppInfo.FirstscreenIconDir))
                {
                    return "";
                }
                else
                {
                    FSLogger.DebugC("GetWasIcon:%s1", type.GetEnumName());
                    switch(type)
                    {
                        // For example, WasLauncherNormalSize with Image2K gives FirstscreenIconDir
                        // + "104x104.png". The directory is concatenated directly, so it must
                        // already end with a separator.
                        case WasIconType.WasLauncherNormalSize:
                            switch (FSSystemProperty.Resolution)
                            {
                                case FSSystemProperty.ImageResolution.Image2K:
                                    retPath = wasAppInfo.FirstscreenIconDir + "104x104.png";
                                    break;
                                case FSSystemProperty.ImageResolution.Image4K:
                                default:
                                    retPath = wasAppInfo.FirstscreenIconDir + "208x208.png";
                                    break;
                            }
                            break;
                        case WasIconType.WasLauncherFocusedSize:
                            switch (FSSystemProperty.Resolution)
                            {
                                case FSSystemProperty.ImageResolution.Image2K:
                                    retPath = wasAppInfo.FirstscreenIconDir + "152x152.png";
                                    break;
                                case FSSystemProperty.ImageResolution.Image4K:
                                default:
                                    retPath = wasAppInfo.FirstscreenIconDir + "304x304.png";
                                    break;
                            }
                            break;
                        // Accelerator icons use 224x224.png at 2K and 448x448.png otherwise, the
                        // largest of the three sizes.
                        case WasIconType.WasAcceleratorNormalSize:
                            switch (FSSystemProperty.Resolution)
                            {
                                case FSSystemProperty.ImageResolution.Image2K:
                                    retPath = wasAppInfo.FirstscreenIconDir + "224x224.png";
                                    break;
                                case FSSystemProperty.ImageResolution.Image4K:
                                default:
                                    retPath = wasAppInfo.FirstscreenIconDir + "448x448.png";
                                    break;
                            }
                            break;
                        // Only a value outside the three distinct enum values, such as a cast
                        // integer, reaches this branch. It uses FirstscreenIconPath and reads a
                        // null path as empty.
                        default:
                            retPath = wasAppInfo == null || wasAppInfo.FirstscreenIconPath == null ? "" : wasAppInfo.FirstscreenIconPath;
                            break;
                    }

                    // If the chosen file is missing, the generic icon.png in the same directory is
                    // returned instead, without checking that it exists. This includes the empty
                    // path from the default branch, since File.Exists("") is false.
                    if (!File.Exists(retPath))
                    {
                        FSLogger.DebugC("%s1 does not exist", retPath);
                        retPath = wasAppInfo.FirstscreenIconDir + "icon.png";
                    }

                    FSLogger.DebugC("GetWasIcon : Path:%s1", retPath);
                    return retPath;
                }
            }
        }

        /// <summary>
        /// Adds to home.
        /// </summary>
        /// <param name="storeId">Storedid of DownloadableApp</param>
        /// <param name="title">Download application's title</param>
        /// <param name="iconPathFocus">Download application's icon path when it is focused</param>
        /// <param name="iconPathUnFocus">Download application's icon path when it is not focused</param>
        /// <param name="type">Download application's type</param>
        public static bool AddToHome(string storeId, out string title, out string iconPathFocus, out string iconPathUnFocus, out string type)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            try
            {
                // GetAppInfoByStoreIdOrAppId already catches lookup exceptions and returns null,
                // so the catch below mainly covers failures in GetWasIcon or in the property
                // reads.
                DownloadableApp downloadableApp = GetAppInfoByStoreIdOrAppId(storeId);

                FSLogger.DebugC("AddToHome 1");
                // Every out parameter is assigned on each path; on both failure paths all four
                // become empty strings.
                if (downloadableApp == null)
                {
                    title = "";
                    iconPathFocus = "";
                    iconPathUnFocus = "";
                    type = "";
                    FSLogger.DebugC("downloadableApp is null! return");
                    return false;
                }

                FSLogger.DebugC("iconPathUnFocus -> WasLauncherNormalSize");
                // The unfocused icon uses the launcher normal size and the focused icon the
                // launcher focused size, e.g. 208x208.png and 304x304.png when the resolution is
                // not Image2K.
                iconPathUnFocus = GetWasIcon(downloadableApp, WasIconType.WasLauncherNormalSize);

                FSLogger.DebugC("iconPathFocus -> WasLauncherFocusedSize");
                iconPathFocus = GetWasIcon(downloadableApp, WasIconType.WasLauncherFocusedSize);

                title = downloadableApp.Title;
                type = downloadableApp.Type;
            }
            catch (Exception e)
            {
                title = "";
                iconPathFocus = "";
                iconPathUnFocus = "";
                type = "";
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
                return false;
            }

            FSLogger.DebugC("AddToHome %s1,%s2,%s3,%s4", iconPathFocus, iconPathUnFocus, title, type);
            // True only after the app was found; an icon path can still be empty here if the app's
            // icon directory was empty.
            return true;
        }

        /// <summary>
        /// Requests icon.
        /// </summary>
        /// <param name="storeId">Storedid of DownloadableApp</param>
        /// <param name="origPath">Orignal download application's icon path</param>
        /// <param name="icons">Download application's icon</param>
        /// <returns>Download is success or fail</returns>
        public static bool RequestIcon(string storeId, string origPath, ref FSWebApp.Icons icons)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // origPath is a template whose {w} and {h} placeholders receive each slot's pixel
            // size. A null origPath, or a null icons, normal, focused or accelerator, makes this
            // method throw before any download starts.
            icons.normalUrl = origPath;
            icons.focusedUrl = origPath;
            icons.acceleratorUrl = origPath;

            // These are the 2K sizes, matching GetWasIcon's Image2K file names.
            int normalWidth = 104;
            int normalHeight = 104;
            int focusedWidth = 152;
            int focusedHeight = 152;
            int acceleratorWidth = 224;
            int acceleratorHeight = 224;

            // Only Image4K switches to the doubled sizes; unlike GetWasIcon, any other resolution
            // keeps the 2K sizes here.
            if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.Image4K)
            {
                normalWidth = 208;
                normalHeight = 208;
                focusedWidth = 304;
                focusedHeight = 304;
                acceleratorWidth = 448;
                acceleratorHeight = 448;
            }

            // Example: with Image4K and origPath "img_{w}_{h}", normalUrl becomes "img_208_208"
            // and acceleratorUrl "img_448_448". A template without placeholders is used unchanged
            // for all three slots.
            icons.normalUrl = icons.normalUrl.Replace("{w}", normalWidth.ToString());
            icons.normalUrl = icons.normalUrl.Replace("{h}", normalHeight.ToString());
            icons.focusedUrl = icons.focusedUrl.Replace("{w}", focusedWidth.ToString());
            icons.focusedUrl = icons.focusedUrl.Replace("{h}", focusedHeight.ToString());
            icons.acceleratorUrl = icons.acceleratorUrl.Replace("{w}", acceleratorWidth.ToString());
            icons.acceleratorUrl = icons.acceleratorUrl.Replace("{h}", acceleratorHeight.ToString());

            // Local targets are DB.PATH_SHARED_TRUSTED + "data/webapp/<storeId>/" + width + "X" +
            // height + ".png", e.g. 104X104.png at 2K; the prefix is concatenated directly.
            icons.normal.icon = String.Format("{0}data/webapp/{1}/{2}X{3}.png", DB.PATH_SHARED_TRUSTED, storeId, normalWidth, normalHeight);
            icons.focused.icon = String.Format("{0}data/webapp/{1}/{2}X{3}.png", DB.PATH_SHARED_TRUSTED, storeId, focusedWidth, focusedHeight);
            icons.accelerator.icon = String.Format("{0}data/webapp/{1}/{2}X{3}.png", DB.PATH_SHARED_TRUSTED, storeId, acceleratorWidth, acceleratorHeight);

            // The per-app directory is created before any download is handed off, so each transfer
            // has a folder to write its file into.
            DirectoryInfo info = new DirectoryInfo(DB.PATH_SHARED_TRUSTED + "data/webapp/" + storeId + "/");
            if (!info.Exists)
            {
                info.Create();
            }

            // One downloader instance handles all three transfers. Each gets a fresh FSUrl with
            // two empty leading arguments and its full file name set to the slot's local icon
            // path.
            FSFileDownloader dl = new FSFileDownloader();

            FSDownloadManager.FSUrl url = null;

            url = new FSDownloadManager.FSUrl("", "", icons.normalUrl);
            url.fullfilename = icons.normal.icon;

            // The outcome is reported only through each Icon's listener, which may be null.
            dl.DownloadInBackground(url, icons.normal.listener);

            url = new FSDownloadManager.FSUrl("", "", icons.focusedUrl);
            url.fullfilename = icons.focused.icon;
            dl.DownloadInBackground(url, icons.focused.listener);

            url = new FSDownloadManager.FSUrl("", "", icons.acceleratorUrl);
            url.fullfilename = icons.accelerator.icon;
            dl.DownloadInBackground(url, icons.accelerator.listener);

            // Returns true once the three DownloadInBackground calls have returned; the method
            // neither waits for nor checks their results.
            return true;
        }
    }
}
