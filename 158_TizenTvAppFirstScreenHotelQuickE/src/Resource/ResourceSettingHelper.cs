/*
 * Provides localized strings taken from the settings package's text resource assembly, plus a
 * helper that resolves common small-size icon paths. When built, the singleton instance loads the
 * package's primary text assembly and keeps a ResourceManager over it. Text then loads the
 * satellite assembly for the menu language held in vconf, at most once per culture, before reading
 * the string for the current culture. GetPrincipleFluxPath shares no state with the text path and
 * needs no instance; GUIResourceManager uses it for the sound output icons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Loader;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource
{
    /// <summary>
    /// String resouce manager for different language
    /// </summary>
    internal class ResourceSettingHelper : Singleton<ResourceSettingHelper>
    {
        #region const variable

        /// <summary>
        /// property: TEXT_RESOURCE_NAMESPACE
        /// </summary>
        private static readonly string TEXT_RESOURCE_NAMESPACE = "Tizen.Tv.App.CoBA.Text.Setting.Resources";

        /// <summary>
        /// property: SystemSettings
        /// </summary>
        private static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting";

        /// <summary>
        /// property: TEXT_RESOURCE_PRIMARY_DLL
        /// </summary>
        private static readonly string TEXT_RESOURCE_PRIMARY_DLL = "TextResourceSetting.dll";

        /// <summary>
        /// property: TEXT_RESOURCE_LOCAL_DLL
        /// </summary>
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSetting.resources.dll";

        #endregion

        /// <summary>
        /// Resolves the settings package's install root through the package manager while basePath
        /// is null or empty. A missing package gives null, and a lookup that throws is logged and
        /// leaves the value unchanged.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (string.IsNullOrEmpty(basePath))
                {
                    try
                    {
                        Package mPackage = PackageManager.GetPackage(PACKAGE_ID);

                        basePath = mPackage?.RootPath;
                        Logger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Failed to get package details for " + PACKAGE_ID + ". Exception: " + e.StackTrace);
                    }
                }
                return basePath;
            }
        }

        /// <summary>
        /// property: RESOURCE_BASE_PATH
        /// </summary>
        private static readonly string RESOURCE_BASE_PATH = BASE_PATH + "/shared/res/";

        /// <summary>
        /// property: dllCultures
        /// </summary>
        private static readonly List<string> dllCultures = new List<string>();

        /// <summary>
        /// property: basePath
        /// </summary>
        private static string basePath = string.Empty;

        /// <summary>
        /// ResourceMgr: resourceManager
        /// </summary>
        private readonly ResourceManager resourceManager = null;

        /// <summary>
        /// Constructor
        /// </summary>
        private ResourceSettingHelper()
        {
            Logger.Debug("Create ResourceSettingHelper");           

            // Built from RESOURCE_BASE_PATH, a static value fixed when the type was first
            // initialized, so every construction reads the same folder.
            string strPrimaryDll = RESOURCE_BASE_PATH + "/" + TEXT_RESOURCE_PRIMARY_DLL;
            Assembly primaryDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(strPrimaryDll);

            // A null assembly ends construction with an exception, so any instance that is created
            // has a resourceManager.
            if(primaryDll != null)
                resourceManager = new ResourceManager(TEXT_RESOURCE_NAMESPACE, primaryDll);
            else
                throw new Exception("primaryDll is not null!");           
        }

        /// <summary>
        /// Get Text for string resource
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static string Text(string propertyName)
        {
            // A null name short-circuits to null without creating the singleton.
            if (propertyName == null)
            {
                Logger.Debug("No Property Name ==> return...");
                return null;
            }

            CultureInfo culture = CultureInfo.CurrentCulture;

            // Must run before GetString so the satellite for the menu language is in place. Its
            // own errors are logged inside and never reach this method.
            GetInstance().LoadTextResourceByCultureInfo();

            string result = null;
            try
            {
                // GetString gives null for unknown names. Exceptions, such as a missing neutral
                // resource set, are logged and leave the result null.
                result = GetInstance().resourceManager.GetString(propertyName, culture);
                Logger.Debug(String.Format(" {0} - {1} : {2}", culture, propertyName, result));
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }

            return result;
        }

        /// <summary>
        /// LoadTextResourceByCultureInfo
        /// </summary>
        private void LoadTextResourceByCultureInfo()
        {
            try
            {
                // Reads the menu language setting and maps it to a .NET culture name, which also
                // serves as the satellite folder name.
                string nowLang = Vconf.GetString("db/menu_widget/language");
                string cultureInfoName = LanguageUtil.ConvertTizenLocaleToDotnetLocale(nowLang);

                // Each culture is loaded at most once. The list is static, so the record lasts for
                // the life of the process.
                if (dllCultures.Contains(cultureInfoName))
                {
                    Logger.Debug("[" + cultureInfoName + "] resource already loaded");
                    return;
                }

                string strLocalDll = RESOURCE_BASE_PATH + "/" + cultureInfoName + "/";

                Logger.Debug("Load dll path : " + strLocalDll);

                // Loads into the default load context, where an assembly stays loaded. A missing
                // file throws and lands in the catch below, so the culture is not recorded and
                // will be tried again.
                Assembly localDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(strLocalDll + TEXT_RESOURCE_LOCAL_DLL);

                if (localDll == null)
                {
                    Logger.Error("Failed to load Assembly");
                    return;
                }

                Logger.Error(localDll.FullName ?? "");

                // The culture is added only after a successful load, which keeps failed cultures
                // eligible for retry.
                dllCultures.Add(cultureInfoName);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Get principle flux resource path.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static string GetPrincipleFluxPath(string image)
        {
            // Passes the icon name straight to the common resource lookup at small size, the same
            // size GUIResourceManager uses for its arrow icon.
            return ResourceUtility.GetCommonResourcePath(image, ResourceUtility.ResourceSizes.Small);
        }        
    }
}
