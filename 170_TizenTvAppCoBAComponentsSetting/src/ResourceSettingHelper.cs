/*
 * Resolves this package's install folders and its localized strings. Text reads the menu language,
 * loads the resource assembly for that locale once through LoadTextResourceByCultureInfo, and then
 * looks the key up in the generated Resources class. BASE_PATH and RESOURCE_PATH are worked out on
 * first read from the package manager and cached in static fields, and GetResourcePath and
 * GetPrincipleFluxPath build image paths.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Text.Setting;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Utility for relates to ResourceSetting
    /// </summary>
    public static class ResourceSettingHelper
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting.networksettings";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSettingnetworksettings.resources.dll";
        /// <summary>
        /// Holds the locales whose resource assembly loaded; a locale is added only after a load
        /// succeeds, so a failed load is tried again on the next Text call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // The first read asks the package manager for the install path and stores it;
                // later reads return the cached string.
                if (basePath == null)
                {
#pragma warning disable 0618
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
#pragma warning restore 0618
                }
                return basePath;
            }
        }

        /// <summary>
        /// Initialize ResourceSetting Class
        /// </summary>
        public static void Prepare()
        {
            // Reading BASE_PATH here forces the lookup, so later Text calls find the path already
            // cached.
            FSLogger.Debug("ResourceSetting BasePath: " + BASE_PATH);
        }

        /// <summary>
        /// Get the localized text for the given property name
        /// </summary>
#pragma warning disable
        public static string Text(string propertyName)
        {
            FSLogger.Debug("Ver.2");
            // Null or empty keys throw before any language lookup or assembly load.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new global::System.Exception("propertyName should not null or empty");
            }
            
            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            FSLogger.Debug("menuLanguage: " + menuLanguage);

            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            FSLogger.Debug(string.Format("cultureInfo: {0}", cultureInfo));
            // The locale's resource assembly is loaded before the string lookup below runs.
            LoadTextResourceByCultureInfo(menuLanguage);

            string result = "";
            try
            {
                FSLogger.Debug(string.Format(" {0} - {1} : {2}", cultureInfo, propertyName, result));
                result = Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Debug(string.Format(" {0} - {1} : {2}", cultureInfo, propertyName, result));
            }
            catch (global::System.Exception e)
            {
                // A lookup exception is only logged; result then stays empty and the check below
                // throws instead.
                FSLogger.Exception(e);
            }
            

            // Also covers a key missing from the resources, where GetString returns null, so Text
            // never returns null or empty.
            if (string.IsNullOrEmpty(result))
            {
                throw new global::System.Exception("result should not null or empty");
            }

            return result;
        }
#pragma warning restore
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
#pragma warning disable
            try
            {
                string dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // The cache is keyed by the .NET locale name, so two Tizen locales that convert to
                // the same name share one load.
                if (dllCultures.Contains(dotnetLocale))
                {
                    FSLogger.Debug("[" + dotnetLocale + "] resource already loaded");
                    return;
                }
                // The assembly path is BASE_PATH, then a folder named after the .NET locale, then
                // TEXT_RESOURCE_LOCAL_DLL.
                string textResourceDllPath = BASE_PATH + "/" + dotnetLocale + "/";
                FSLogger.Debug("Load dll path : " + textResourceDllPath);
                var dll = AssemblyLoadContext.Default.LoadFromAssemblyPath(textResourceDllPath + TEXT_RESOURCE_LOCAL_DLL);
                if (dll == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.Error(dll.FullName ?? "");
                dllCultures.Add(dotnetLocale);
            }
            catch (global::System.Exception e)
            {
            FSLogger.Error(e);
            }
#pragma warning restore
        }

        /// <summary>
        /// Get the path of a common principle image
        /// </summary>
        public static string GetPrincipleFluxPath(string image)
        {
            if (FSSystemProperty.IsTizenLite)
            {
                // For example, image "check" gives "FLUX/check.png" on Tizen Lite and
                // "FLUX/check.svg" elsewhere, both under the "PRINCIPLE" owner.
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".png");
            }
            else
            {
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".svg");
            }
        }

        /// <summary>
        /// Get the path of a resource of this package
        /// </summary>
        public static string GetResourcePath(string image)
        {
            // The image argument is passed on unchanged, so callers supply any leading slash
            // themselves, as Data does.
            return ResourceUtility.GetResourcePath(PACKAGE_ID, image);
        }

        private static string resourceePath = null;

        /// <summary>
        /// Path of the resource package
        /// </summary>
        public static string RESOURCE_PATH
        {
            get
            {
                if (resourceePath == null)
                {
#pragma warning disable 0618
                    // The resource package id is PACKAGE_ID with ".res" appended; its path is
                    // cached like BASE_PATH, and the ResourcePreview constructor reads it.
                    var packageId = PACKAGE_ID + ".res";
                    resourceePath = PackageManagerAgent.GetInstance().Path(packageId) + "/shared/res/";
                    FSLogger.Debug("[" + packageId + "] Resource Path : [" + resourceePath + "]");
#pragma warning restore 0618
                }
                return resourceePath;
            }
        }

    }
}
