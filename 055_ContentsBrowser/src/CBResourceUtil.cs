/*
 * Finds where the app's package and the shared plugin package are installed. Each root path is
 * cached on first use, and a fixed directory is used instead when the lookup throws. Two
 * shared-resource paths are built from those roots when the class is first initialised.
 * CreateResourceDictionaryForHomeIcon maps each Home icon key to a file name, using webp on Tizen
 * Lite and svg otherwise for most icons. It then replaces each name with a full path: the plugin's
 * copy when that file exists, otherwise the app's shared/res copy. HomeIconResourceDictionary
 * builds this map on first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;

namespace ContentsBrowser
{
    public static class CBResourceUtil
    {
        /// <summary>
        /// This must stay declared before CB_SHARED_RES_PATH. Static initializers run in text
        /// order, so this null is set before CB_SHARED_RES_PATH fills the cache through
        /// CB_BASE_PATH; declared after it, the cached path would be reset to null.
        /// </summary>
        private static string cbBasePath = null;
        /// <summary>
        /// Computed once when the type is initialised; for example, a root of /r gives
        /// /r/shared/res/.
        /// </summary>
        public static readonly string CB_SHARED_RES_PATH = CB_BASE_PATH + "/shared/res/";
        /// <summary>
        /// Follows the same ordering rule as cbBasePath, relative to
        /// SAFCOMMONPLUGIN_SHARED_RES_PATH below.
        /// </summary>
        private static string safCommonPluginBasePath = null;
        /// <summary>
        /// Also fixed once when the type is initialised, from the plugin root.
        /// </summary>
        public static readonly string SAFCOMMONPLUGIN_SHARED_RES_PATH = SAFCOMMONPLUGIN_BASE_PATH + "/shared/lib/netcoreapp2.0/";
        /// <summary>
        /// Reading this field directly skips the lazy creation in HomeIconResourceDictionary and
        /// can return null.
        /// </summary>
        public static Dictionary<string, string> homeIconResourceDictionary = null;

        /// <summary>
        /// Provides a get-only dictionary of the resource files and corresponding id information for icon images for Home.
        /// </summary>
        public static Dictionary<string, string> HomeIconResourceDictionary
        {
            get
            {
                // The first read builds the map, and later reads return the same instance.
                if (homeIconResourceDictionary == null)
                {
                    FSLogger.InfoC("[CBHome] homeIconResourceDictionary is null. try to create dictionary.");
                    CreateResourceDictionaryForHomeIcon();
                }
                return homeIconResourceDictionary;
            }
        }

        /// <summary>
        /// Provides a get-only the ContentsBrowser app path.
        /// </summary>
        public static string CB_BASE_PATH
        {
            get
            {
                // Null means the path is not resolved yet; if GetPackage returns null, the field
                // stays null and the next read queries again.
                if (cbBasePath == null)
                {
                    try
                    {
                        cbBasePath = PackageManager.GetPackage("com.quavilor.tv.ContentsBrowser")?.RootPath;
                        FSLogger.InfoC("[CBHome] cbBasePath : %s1", cbBasePath);
                    }
                    catch (Exception e)
                    {
                        // Only an exception selects the fixed fallback directory; a null package
                        // result does not.
                        FSLogger.ErrorC("[CBHome] get package info failed, use default path : %s1", e.Message);
                        cbBasePath = "/opt/usr/apps/com.quavilor.tv.ContentsBrowser";
                    }
                }
                return cbBasePath;
            }
        }

        /// <summary>
        /// Provides a get-only the SAFCommonPlugin path.
        /// </summary>
        public static string SAFCOMMONPLUGIN_BASE_PATH
        {
            get
            {
                // Resolved the same way as CB_BASE_PATH, but cached separately.
                if (safCommonPluginBasePath == null)
                {
                    try
                    {
                        safCommonPluginBasePath = PackageManager.GetPackage("com.quavilor.tv.SAFCommonPlugin")?.RootPath;
                        FSLogger.InfoC("[CBHome] safCommonPluginBasePath : %s1", safCommonPluginBasePath);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("[CBHome] get package info failed, use default path : %s1", e.Message);
                        safCommonPluginBasePath = "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin";
                    }
                }
                return safCommonPluginBasePath;
            }
        }

        /// <summary>
        /// Creates the resource dictionary for icon images for Home.
        /// </summary>
        public static void CreateResourceDictionaryForHomeIcon()
        {
            // Reusing and clearing the existing instance lets callers that hold a reference see
            // the new contents. Clearing also keeps Add from throwing on duplicate keys when this
            // method runs again.
            if (homeIconResourceDictionary == null)
            {
                homeIconResourceDictionary = new Dictionary<string, string>();
            }
            else
            {
                homeIconResourceDictionary.Clear();
            }

            // Icons like this one use webp when FSSystemProperty.IsTizenLite is true and svg
            // otherwise; a few entries below always use a fixed extension.
            homeIconResourceDictionary.Add("home_i_icon_mode_selected_media"              , "home_i_icon_mode_selected_media." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_modelighting_media"                    , "home_i_modelighting_media.svg");
            homeIconResourceDictionary.Add("home_i_modelighting_media_vertical"           , "home_i_modelighting_media_vertical.svg");
            // Projector devices get a separate color table file.
            homeIconResourceDictionary.Add("HomeCustom_ColorTable"                        , FSSystemProperty.IsProjector ? "HomeCustom_ColorTable_Freestyle.json": "HomeCustom_ColorTable.json");
            homeIconResourceDictionary.Add("loading_media"                                , "loading_media.json");

            homeIconResourceDictionary.Add("home_i_icon_mode_media"                       , "home_i_icon_mode_media." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_lock_16-9"      , "home_i_icon_content_thumbnail_lock_16-9." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_lock_2-3"       , "home_i_icon_content_thumbnail_lock_2-3." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_lock_1-1"       , "home_i_icon_content_thumbnail_lock_1-1." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_thumbnail_default_16-9"   , "home_i_icon_content_thumbnail_default_16-9." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_like_on"                  , "home_i_icon_content_like_on." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_content_like_off"                 , "home_i_icon_content_like_off." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_media_option_lock"                , "home_i_icon_media_option_lock." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_media_option_preference"          , "home_i_icon_media_option_preference." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_media_option_contiue"             , "home_i_icon_media_option_contiue." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("home_i_icon_mode_search"                      , "home_i_icon_mode_search." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
            homeIconResourceDictionary.Add("i_img_focus_stroke_content.9"                 , "i_img_focus_stroke_content.9.webp");

            // The keys are copied into a list so values can be replaced inside the loop without
            // enumerating the dictionary that is being changed.
            foreach (var resName in new List<string>(homeIconResourceDictionary.Keys))
            {
                // The dictionary is already non-null here, so the property just returns it without
                // rebuilding. The plugin location is tried first, and the app's shared res path is
                // the fallback; for example, "loading_media.json" becomes CB_SHARED_RES_PATH +
                // "loading_media.json" when the plugin has no such file.
                string resId = ResourceUtility.GetResourcePath("com.quavilor.tv.SAFCommonPlugin", HomeIconResourceDictionary[resName]);
                if (File.Exists(resId))
                {
                    HomeIconResourceDictionary[resName] = resId;
                }
                else
                {
                    HomeIconResourceDictionary[resName] = CB_SHARED_RES_PATH + HomeIconResourceDictionary[resName];
                }
                FSLogger.InfoC("[CBHome] %s1", HomeIconResourceDictionary[resName]);
            }
        }
    }
}
