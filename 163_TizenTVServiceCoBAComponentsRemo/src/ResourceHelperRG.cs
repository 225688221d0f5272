/*
 * Looks up localized remote guide text for the current menu language. The menu language is
 * converted to a .NET culture, and that culture's text resource assembly is loaded once from the
 * package's shared resource folder. The generated resource manager then returns the requested
 * string for that culture. The base path is computed lazily and cached in a static field, and
 * cultures already loaded are remembered in a static list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.CoBA.Components.RemoteGuide
{
    public class ResourceHelperRG
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.remoteguide";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "ResourceRGuideText.resources.dll";
        /// <summary>
        /// Left null until BASE_PATH first runs; a non-null value assigned here is returned as is
        /// instead of being resolved from the package path.
        /// </summary>
        public static string basePath = null;

        public static string BASE_PATH
        {
            get
            {
                if(basePath==null)
                {
                    basePath = (PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/");
                    FSLogger.Error("REMOTEGUIDE:" + PACKAGE_ID + " Resource Base Path :" + basePath);
                }
                return basePath;
            }
        }

        /// <summary>
        /// Holds a culture only after its assembly loaded without error, so a failed load is tried
        /// again on the next lookup.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string cultureName = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                
                if (dllCultures.Contains(cultureName))
                {
                    FSLogger.Debug("[" + cultureName + "] resource already loaded");
                    return;
                }

                // If conversion yields en-US, the assembly is read from BASE_PATH + "/en-US/"
                // followed by the dll name.
                string basePath = BASE_PATH + "/" + cultureName + "/";
                FSLogger.Error("Load dll path : " + basePath);
                Assembly loadedAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(basePath + TEXT_RESOURCE_LOCAL_DLL);
                if (loadedAssembly == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.Error(loadedAssembly.FullName ?? "");
                dllCultures.Add(cultureName);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public static string RGuideText(string propertyName)
        {
            FSLogger.Debug("Ver.1");
            // A null name returns null before the menu language is read or any assembly is loaded.
            if (propertyName == null)
            {
                FSLogger.Debug("No Property Name ==> return...");
                return null;
            }

            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            CultureInfo info = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            // Runs before the lookup so the culture's assembly is already in the default load
            // context when GetString searches.
            LoadTextResourceByCultureInfo(menuLanguage);

            string resourceResult = null;
            try
            {
                // Any exception is logged and leaves the result null.
                resourceResult = ResourceRGuideText.Resources.ResourceManager.GetString(propertyName, info);
                FSLogger.Error(String.Format(" {0} - {1} : {2}", info, propertyName, resourceResult));
            }

            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return resourceResult;
        }

    }
}
