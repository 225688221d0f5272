/*
 * Supplies package identifiers, file-system roots found through the package manager, metadata key
 * strings and two cached feature-flag readings for the multiview contents component. Each lazy
 * getter caches its result only on success: a missing package or a failed config read returns an
 * empty string or false without filling the cache, so the next access tries the lookup again. One
 * exception is SHARED_LIB_PATH, which is built once when the type is initialised.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System;

namespace Tizen.Tv.App.CoBA.Components.MVContents
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.mvcontents";
        public static readonly string MULTISCREEN_PACKAGE_ID = "com.quavilor.tv.multiscreen";

        /// <summary>
        /// Filled by BASE_PATH on the first successful lookup. Its null initialiser runs before
        /// SHARED_LIB_PATH's initialiser because it comes earlier in the file.
        /// </summary>
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // Not caching the empty result lets a later call succeed once the package is
                // installed.
                if (basePath == null)
                {
                    var pkg = Applications.PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg == null)
                    {
                        FSLogger.Error("pkg is null. " + PACKAGE_ID);
                        return string.Empty;
                    }
                    basePath = pkg.RootPath;
                    FSLogger.Info("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }
        /// <summary>
        /// Evaluated once at type initialisation. If the package lookup fails then, this stays
        /// "/shared/res/" for the life of the process, even if BASE_PATH later resolves.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceMVContents.dll";

        private static string iconPath = null;
        public static string APP_ICON_PATH
        {
            get
            {
                if (iconPath == null)
                {
                    var pkg = Applications.PackageManager.GetPackage(MULTISCREEN_PACKAGE_ID);
                    if (pkg == null)
                    {
                        FSLogger.Error("pkg is null. " + MULTISCREEN_PACKAGE_ID);
                        return string.Empty;
                    }
                    // The path is rooted in the multiscreen package, not in PACKAGE_ID.
                    iconPath = pkg.RootPath + "/res/App icon Sample/";
                    FSLogger.Info("[" + MULTISCREEN_PACKAGE_ID + "] Resource Base Path : [" + iconPath + "]");
                }
                return iconPath;
            }
        }

        /// <summary>
        /// Metadata key names, plus the value strings that go with them.
        /// </summary>
        public const string META_MULTIVIEW_SUPPORT = "multiview_support";
        public const string META_MULTIVIEW_SUPPORT_NEW = "multiview_support_new";
        public const string META_MULTIVIEW_SUPPORT_TRUE = "true";
        public const string META_MULTIVIEW_MIN_RESOURCE = "multiview_min_resource";
        public const string META_MULTIVIEW_GRAPHIC_ONLY = "graphic";
        public const string META_MULTIVIEW_MENU_ENABLE = "multiview_menu_enable";

        private static readonly string TORRIRIO_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE = "com.quavilor/featureconf/knox_browser.multiview_support_activate";
        /// <summary>
        /// Nullable so that null can mean "not read yet", as distinct from a cached false.
        /// </summary>
        private static bool? isKnoxBrowserSupportActivate = null;
        public static bool IsKnoxBrowserSupportActivate
        {
            get
            {
                if (isKnoxBrowserSupportActivate == null)
                {
                    try
                    {
                        isKnoxBrowserSupportActivate = Config.system_info.GetCustomBoolean(TORRIRIO_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE);
                        FSLogger.Debug($"{TORRIRIO_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE}:{isKnoxBrowserSupportActivate}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get '{TORRIRIO_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE}'. error " + e.Message);
                        // The failure is not cached, so every later access calls the config API
                        // again and logs again until a read succeeds.
                        return false;
                    }
                }
                // Non-null here, because a successful read assigned it and every failure path
                // returned early.
                return (bool)isKnoxBrowserSupportActivate;
            }
        }

        private static readonly string TORRIRIO_MS365_SUPPORT = "com.quavilor/featureconf/remoteaccess.cloud_service_support";
        private static bool? isMS365Support = null;
        public static bool IsMS365Support
        {
            get
            {
                if (isMS365Support == null)
                {
                    try
                    {
                        isMS365Support = Config.system_info.GetCustomBoolean(TORRIRIO_MS365_SUPPORT);
                        FSLogger.Debug($"{TORRIRIO_MS365_SUPPORT}:{isMS365Support}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get '{TORRIRIO_MS365_SUPPORT}'. error " + e.Message);
                        // As with the browser flag, a failure answers false without caching, so
                        // the next access retries.
                        return false;
                    }
                }
                return (bool)isMS365Support;
            }
        }
    }
}
