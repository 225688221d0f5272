/*
 * Loads localized strings from a separate text resource assembly and picks the culture from the TV
 * menu language on every lookup. The instance constructor loads the primary assembly and builds a
 * ResourceManager over it. Each Text call converts the current menu language, loads that
 * language's satellite assembly if no earlier load succeeded, and asks the ResourceManager for the
 * key in that culture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Resource helper for text
    /// Supports MUI
    /// </summary>
    internal class ResourceHelper : Singleton<ResourceHelper>
    {
        private static readonly string TEXT_RESOURCE_NAMESPACE = "Tizen.TV.Service.CoBA.Core.Text.Resources";
        private static readonly string BASE_PATH = "/usr/share/dotnet.tizen/tvappapi";
        private static readonly string TEXT_RESOURCE_PRIMARY_DLL = "Tizen.TV.Service.CoBA.Core.Text.dll";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "Tizen.TV.Service.CoBA.Core.Text.resources.dll";
        /// <summary>
        /// Kept once it holds a non-empty value; while it is null or empty, every BasePath read
        /// repeats the file check and the configuration lookup.
        /// </summary>
        private static string basePath = null;

        /// <summary>
        /// Holds menu-language strings whose satellite assembly loaded successfully. A language is
        /// added only after its load succeeds, so a language that failed is retried on later calls.
        /// </summary>
        private List<string> dllCultures = new List<string>();
        private global::System.Resources.ResourceManager resourceManager = null;

        private static string BasePath
        {
            get
            {
                if (string.IsNullOrEmpty(basePath))
                {
                    if (File.Exists(BASE_PATH + "/" + TEXT_RESOURCE_PRIMARY_DLL))
                    {
                        basePath = BASE_PATH;
                    } else
                    {
                        // When the primary assembly is absent from the fixed folder, the
                        // configured path is used instead. If that setting cannot be read, the
                        // failure is logged and basePath keeps whatever the out parameter
                        // received.
                        if (!FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TIZEN_CHINA_API_PATH, out basePath))
                        {
                            FSLogger.Exception(new Exception("Cannot get [db/dotnet-tv/tizen_api_path]"));
                        }
                    }

                    FSLogger.DebugC("CoBA Resource Path: [%s1]", basePath);
                }

                return ResourceHelper.basePath;
            }
        }

        private ResourceHelper()
        {
            using (new CheckTime("Create ResourceHelper"))
            {
                var primaryDllPath = BasePath + "/" + TEXT_RESOURCE_PRIMARY_DLL;
                var primaryDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(primaryDllPath);

                if (primaryDll == null)
                {
                    throw new Exception("primaryDll is not null!");
                }

                resourceManager = new global::System.Resources.ResourceManager(TEXT_RESOURCE_NAMESPACE, primaryDll);
            }
        }

        /// <summary>
        /// A null key returns null without touching the resources. Otherwise GetString runs for the
        /// menu culture, where ResourceManager falls back to the neutral resources of the primary
        /// assembly when the culture has no entry; any exception is logged and gives a null result.
        /// </summary>
        public static string Text(string propertyName)
        {
            if (propertyName == null)
            {
                FSLogger.DebugC("No Property Name ==> return...");
                return null;
            }

            var menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            var cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            // Loading the satellite before GetString puts that culture's assembly into the default
            // load context, because it sits under BasePath rather than beside the application.
            Singleton<ResourceHelper>.GetInstance().LoadTextResource(menuLanguage);

            string retValue = null;

            try
            {
                retValue = Singleton<ResourceHelper>.GetInstance().resourceManager.GetString(propertyName, cultureInfo);

                FSLogger.DebugC(string.Format("  {0} - {1} : {2}", cultureInfo, propertyName, retValue));
            } catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return retValue;
        }

        private void LoadTextResource(string menuLanguage)
        {
            try
            {
                if (dllCultures.Contains(menuLanguage))
                {
                    FSLogger.DebugC("[%s1] resource already loaded", menuLanguage);
                    return;
                }

                string dotnetLang = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                // Initialize to load language *.dll
                string fileName = BasePath + "/" + dotnetLang + "/" + TEXT_RESOURCE_LOCAL_DLL;

                Assembly dll = AssemblyLoadContext.Default.LoadFromAssemblyPath(fileName);

                FSLogger.DebugC("Load dll: %s1", fileName);

                if (dll == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }

                FSLogger.ErrorC(dll.FullName);
                dllCultures.Add(menuLanguage);
            } catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
