/*
 * Resolves full paths for the home screen's icon and data files, and finds the install folders of
 * two packages. The icon table is built on the first read of HomeIconResourceDictionary. Each key
 * first maps to a file name; for most entries the extension depends on the Tizen Lite flag. Each
 * name is then replaced by a full path: the common plugin's copy is used when that file exists,
 * and otherwise the name goes under this package's shared res folder. Base paths come from the
 * package manager on first read and are cached in static fields, with fixed fallback folders if
 * the lookup throws.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;

namespace ContentsBrowser.Common
{
    public static class CBResourceUtil
    {
        /// <summary>
        /// The first read builds the table and later reads return that same instance. If
        /// CreateResourceDictionaryForHomeIcon runs again, every holder of the dictionary sees the
        /// refilled contents.
        /// </summary>
        public static Dictionary<string, string> HomeIconResourceDictionary
        {
            get
            {
                if (homeIconResourceDictionary == null)
                {
                    FSLogger.InfoC("[CBHome] homeIconResourceDictionary is null. try to create dictionary.", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "HomeIconResourceDictionary", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBResourceUtil.cs", 25);
                    CreateResourceDictionaryForHomeIcon();
                }
                return homeIconResourceDictionary;
            }
        }

        /// <summary>
        /// Cache for CB_BASE_PATH, where null means not looked up yet. It is declared above
        /// CB_SHARED_RES_PATH because static initializers run in text order, and that field's
        /// initializer calls the CB_BASE_PATH getter during type initialization.
        /// </summary>
        private static string cbBasePath = null;
        /// <summary>
        /// Computed once during type initialization: a root R gives R + "/shared/res/". If the
        /// lookup yielded null, concatenation treats null as empty and the value is just
        /// "/shared/res/".
        /// </summary>
        public static readonly string CB_SHARED_RES_PATH = CB_BASE_PATH + "/shared/res/";
        public static string CB_BASE_PATH
        {
            get
            {
                // A null package result leaves the cache null, so the next read repeats the
                // lookup. Only an exception installs the fixed fallback folder.
                if (cbBasePath == null)
                {
                    try
                    {
                        cbBasePath = PackageManager.GetPackage(Globals.PACKAGE_ID)?.RootPath;
                        FSLogger.InfoC("[CBHome] cbBasePath : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, cbBasePath, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CB_BASE_PATH", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBResourceUtil.cs", 43);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("[CBHome] get package info failed, use default path : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CB_BASE_PATH", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBResourceUtil.cs", 47);
                        cbBasePath = "/opt/usr/apps/com.quavilor.tv.ContentsBrowser";
                    }
                }
                return cbBasePath;
            }
        }
        /// <summary>
        /// Cache for SAFCOMMONPLUGIN_BASE_PATH, filled the same way as cbBasePath: a lookup on
        /// first read, and the fixed fallback only when the package query throws.
        /// </summary>
        private static string safCommonPluginBasePath = null;
        /// <summary>
        /// A fixed absolute path that is not derived from SAFCOMMONPLUGIN_BASE_PATH, so it does not
        /// follow where the plugin package is installed.
        /// </summary>
        public static readonly string SAFCOMMONPLUGIN_SHARED_RES_PATH = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/com.quavilor.tv.SAFCommonPlugin/";
        public static string SAFCOMMONPLUGIN_BASE_PATH
        {
            get
            {
                if (safCommonPluginBasePath == null)
                {
                    try
                    {
                        safCommonPluginBasePath = PackageManager.GetPackage(Globals.PKG_NAME_SAFCOMMONPLUGIN)?.RootPath;
                        FSLogger.InfoC("[CBHome] safCommonPluginBasePath : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, safCommonPluginBasePath, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "SAFCOMMONPLUGIN_BASE_PATH", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBResourceUtil.cs", 66);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("[CBHome] get package info failed, use default path : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "SAFCOMMONPLUGIN_BASE_PATH", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBResourceUtil.cs", 70);
                        safCommonPluginBasePath = "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin";
                    }
                }
                return safCommonPluginBasePath;
            }
        }
        /// <summary>
        /// Public backing field of HomeIconResourceDictionary. Reading it directly skips lazy
        /// creation and may give null.
        /// </summary>
        public static Dictionary<string, string> homeIconResourceDictionary = null;

        /// <summary>
        /// Builds or rebuilds the table in place: an existing dictionary is cleared and refilled,
        /// so references held elsewhere stay valid. Entries go in as bare file names first, then
        /// the loop below turns each into a full path.
        /// </summary>
        public static void CreateResourceDictionaryForHomeIcon()
        {
            if (homeIconResourceDictionary == null)
            {
                homeIconResourceDictionary = new Dictionary<string, string>();
            }
            else
            {
                homeIconResourceDictionary.Clear();
            }
            // Most icons use .webp on Tizen Lite and .svg otherwise. Entries with a literal
            // extension, such as the modelighting icons and the focus stroke image, keep one
            // format on every device.
            homeIconResourceDictionary.Add("home_i_icon_mode_selected_media", "home_i_icon_mode_selected_media." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_modelighting_media", "home_i_modelighting_media.svg");
            homeIconResourceDictionary.Add("home_i_modelighting_media_vertical", "home_i_modelighting_media_vertical.svg");
            // The color table is chosen by the projector flag, not by format: projectors get the
            // Freestyle variant.
            homeIconResourceDictionary.Add("HomeCustom_ColorTable", FSSystemProperty.IsProjector ? "HomeCustom_ColorTable_Freestyle.json" : "HomeCustom_ColorTable.json");
            homeIconResourceDictionary.Add("loading_media", "loading_media.json");
            homeIconResourceDictionary.Add("home_i_icon_mode_media", "home_i_icon_mode_media." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_lock_16-9", "home_i_icon_content_thumbnail_lock_16-9." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_lock_2-3", "home_i_icon_content_thumbnail_lock_2-3." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_lock_1-1", "home_i_icon_content_thumbnail_lock_1-1." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_default_1-1", "home_i_icon_content_thumbnail_default_1-1." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_default_16-9", "home_i_icon_content_thumbnail_default_16-9." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_like_on", "home_i_icon_content_like_on." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_like_off", "home_i_icon_content_like_off." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_media_option_lock", "home_i_icon_media_option_lock." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_media_option_preference", "home_i_icon_media_option_preference." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_media_option_contiue", "home_i_icon_media_option_contiue." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_mode_search", "home_i_icon_mode_search." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("i_img_focus_stroke_content.9", "i_img_focus_stroke_content.9.webp");
            // Walks a copied key list, so values can be replaced without touching the collection
            // being enumerated. The HomeIconResourceDictionary getter used inside finds the field
            // already set and returns it without rebuilding.
            foreach (string key in new List<string>(homeIconResourceDictionary.Keys))
            {
                // Looks up the same file name among the common plugin's resources. For example, on
                // a non-Lite device "home_i_icon_mode_media" holds "home_i_icon_mode_media.svg"
                // and becomes the plugin's full path when that file exists.
                string resourcePath = ResourceUtility.GetResourcePath(Globals.PKG_NAME_SAFCOMMONPLUGIN, HomeIconResourceDictionary[key]);
                if (File.Exists(resourcePath))
                {
                    HomeIconResourceDictionary[key] = resourcePath;
                }
                else
                {
                    // Fallback to this package's shared res folder. Existence is not checked here,
                    // so the entry ends up as a path either way.
                    HomeIconResourceDictionary[key] = CB_SHARED_RES_PATH + HomeIconResourceDictionary[key];
                }
                FSLogger.InfoC("[CBHome] %s1:%s2", 9999999, 9999999, 9999999, 9999999, 9999999, key, HomeIconResourceDictionary[key], null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CreateResourceDictionaryForHomeIcon", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBResourceUtil.cs", 124);
            }
        }
    }
}
