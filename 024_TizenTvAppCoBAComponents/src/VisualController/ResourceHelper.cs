/*
 * Resolves localized strings and image paths for the component. Text reads the menu language,
 * loads that locale's satellite resource assembly once it succeeds, then asks the generated
 * resource manager for the string in the matching culture and rejects an empty result. The base
 * path comes from the package manager on first use and is cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.VisualController
{
    public static class ResourceHelper
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.visualcontroller";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourcesVisualController.resources.dll";
        /// <summary>
        /// Locales whose satellite assembly loaded; a failed load is not recorded, so it is retried
        /// on every Text call for that locale.
        /// </summary>
        private static List<string> dllCultures = new List<string>();
        private static string basePath = null;

        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    // Cached with the shared resource folder appended, unlike Globals.BASE_PATH,
                    // which caches the bare package path.
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug($"[{PACKAGE_ID}] Base Path : [{basePath}]");
                }
                return basePath;
            }
        }

        public static void Prepare()
        {
            FSLogger.Debug("ResourceSetting BasePath: " + BASE_PATH);
        }

        public static string Text(string propertyName)
        {
            FSLogger.Debug("Ver.2");
            if (string.IsNullOrEmpty(propertyName))
            {
                // Callers get an exception rather than an empty string for both a bad name and a
                // missing translation.
                throw new Exception("propertyName should not null or empty");
            }

            String menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            FSLogger.Debug($"menuLanguage: {menuLanguage}");
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            FSLogger.Debug($"cultureInfo: {cultureInfo}");

            // Loads the locale's satellite assembly before the lookup; load errors are only logged
            // and the lookup still proceeds.
            LoadTextResourceByCultureInfo(menuLanguage);
            string result = "";

            try
            {
                result = TextResourcesVisualController.Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Debug($" {cultureInfo} - {propertyName} : {result}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // Covers both a lookup exception, which leaves result as "", and a name with no entry,
            // for which GetString returns null.
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("result should not null or empty");
            }
            return result;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                // The dotnet locale name both keys the cache and names the subfolder: locale L
                // gives BASE_PATH + "/" + L + "/" followed by the resources dll name.
                var locale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                if (dllCultures.Contains(locale))
                {
                    FSLogger.Debug($"[{locale}] resource already loaded");
                    return;
                }

                string baseDllPath = BASE_PATH + "/" + locale + "/";
                FSLogger.Debug($"Load dll path : {baseDllPath}");
                Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(baseDllPath + TEXT_RESOURCE_LOCAL_DLL);
                if (assembly == null)
                {
                    FSLogger.Error($"Failed LoadFromAssemblyPath");
                    return;
                }

                FSLogger.Error($"{assembly.FullName}");
                dllCultures.Add(locale);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public static string GetResourcePath(string image)
        {
            // Image paths resolve under a fixed package id that differs from PACKAGE_ID.
            return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", image);
        }
    }
}
