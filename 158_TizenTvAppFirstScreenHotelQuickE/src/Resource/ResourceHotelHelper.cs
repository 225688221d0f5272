/*
 * Looks up localized text strings from a resource assembly that belongs to a separate hotel
 * package rather than to this app. When the shared instance is built, it loads the package's
 * primary text assembly and wraps it in a ResourceManager. Each Text call first makes sure the
 * satellite assembly for the TV's current menu language is loaded, then asks the ResourceManager
 * for the string in the current culture. Loaded cultures are recorded in a static list so that
 * each satellite loads only once per process, and failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Loader;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using Tizen.TV.System;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource
{
    /// <summary>
    /// String resouce manager for different language
    /// </summary>
    internal class ResourceHotelHelper : Singleton<ResourceHotelHelper>
    {
        /// <summary>
        /// property: TEXT_RESOURCE_NAMESPACE
        /// </summary>
        private static readonly string TEXT_RESOURCE_NAMESPACE = "Tizen.Tv.App.CoBA.Text.Hotel.Resources";

        /// <summary>
        /// property: PACKAGE_ID
        /// </summary>
        private static readonly string PACKAGE_ID = "com.quavilor.ep.coba.hotel";

        /// <summary>
        /// property: TEXT_RESOURCE_PRIMARY_DLL
        /// </summary>
        private static readonly string TEXT_RESOURCE_PRIMARY_DLL = "TextResourceHotel.dll";

        /// <summary>
        /// property: TEXT_RESOURCE_LOCAL_DLL
        /// </summary>
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHotel.resources.dll";

        /// <summary>
        /// Asks the package manager for the hotel package's root folder whenever basePath is null
        /// or empty. A missing package gives null, and if the lookup throws, the error is logged
        /// and the current basePath is returned.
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
        private ResourceHotelHelper()
        {
            Logger.Debug("Create ResourceSettingHelper");


            // The path is built from RESOURCE_BASE_PATH, which was computed once from BASE_PATH
            // during static initialization, so a later change in the package root is not seen
            // here.
            string strPrimaryDll = RESOURCE_BASE_PATH + "/" + TEXT_RESOURCE_PRIMARY_DLL;
            Assembly primaryDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(strPrimaryDll);

            // No lookup can work without the primary assembly, so construction stops with an
            // exception instead of leaving resourceManager null.
            if (primaryDll != null)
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
            // A null name returns null at once, before the singleton is touched. An empty name is
            // still passed on.
            if (propertyName == null)
            {
                Logger.Debug("No Property Name ==> return...");
                return null;
            }

            CultureInfo culture = CultureInfo.CurrentCulture;

            // The satellite is loaded first so the GetString below can find translated strings.
            // Any load failure is swallowed inside, so the lookup still goes ahead against
            // whatever is already loaded.
            GetInstance().LoadTextResourceByCultureInfo();

            string result = null;
            try
            {
                // GetString returns null for a name that is not in the resources. An exception
                // here is logged and also leaves the result null.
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
                // The language comes from the TV's menu setting and is converted to a .NET culture
                // name. That name can differ from CultureInfo.CurrentCulture, which Text uses for
                // the lookup.
                string nowLang = Vconf.GetString("db/menu_widget/language");
                string cultureInfoName = LanguageUtil.ConvertTizenLocaleToDotnetLocale(nowLang);

                // Prevents loading the same satellite twice. Only successful loads are added to
                // the list, so a culture whose assembly failed is tried again on every Text call.
                if (dllCultures.Contains(cultureInfoName))
                {
                    Logger.Debug("[" + cultureInfoName + "] resource already loaded");
                    return;
                }

                // Satellites sit in a per-culture subfolder under the shared resource folder,
                // named by the converted culture name.
                string strLocalDll = RESOURCE_BASE_PATH + "/" + cultureInfoName + "/";

                Logger.Debug("Load dll path : " + strLocalDll);

                Assembly localDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(strLocalDll + TEXT_RESOURCE_LOCAL_DLL);

                if (localDll == null)
                {
                    Logger.Error("Failed to load Assembly");
                    return;
                }

                Logger.Error(localDll.FullName ?? "");

                dllCultures.Add(cultureInfoName);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }
    }
}
