/*
 * Resolves localized text from the shared CoBA core text assemblies rather than from an app
 * package. The singleton's ResourceManager is built over the primary text DLL found through
 * BasePath. Static Text loads the satellite DLL for the current menu language through the
 * instance, then queries that ResourceManager and returns the key when no text is found.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    public class ResourceSetupHelper : Singleton<ResourceSetupHelper>
    {
        private static readonly string TEXT_RESOURCE_NAMESPACE = "Tizen.TV.Service.CoBA.Core.Text.Resources";

        private static readonly string BASE_PATH = "/usr/share/dotnet.tizen/tvappapi";
        private static readonly string TEXT_RESOURCE_PRIMARY_DLL = "Tizen.TV.Service.CoBA.Core.Text.dll";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "Tizen.TV.Service.CoBA.Core.Text.resources.dll";

        private List<string> dllCultures = new List<string>();

        private ResourceManager resourceManager = null;

        private static string basePath = null;
        /// <summary>
        /// Prefers the fixed tvappapi directory when the primary DLL exists there; otherwise it
        /// reads the path from configuration. basePath keeps whatever the config call wrote to it,
        /// and while that is null or empty the whole probe repeats on the next access.
        /// </summary>
        private static string BasePath
        {
            get
            {
                if (string.IsNullOrEmpty(basePath))
                {
                    // QSM 사용하지 않는 APP를 위해 Path 먼저 찾기
                    if (File.Exists(BASE_PATH + "/" + TEXT_RESOURCE_PRIMARY_DLL))
                    {

                        basePath = BASE_PATH;
                    }
                    else
                    {
                        if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TIZEN_TVAPPAPI_PATH, out basePath) == false)
                        {
                            FSLogger.Exception(new Exception("Cannot get [db/dotnet-tv/tizen_api_path]"));
                        }
                    }

                    FSLogger.Debug("CoBA Resource Path: [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// A null assembly from the load throws, so construction fails instead of leaving
        /// resourceManager null.
        /// </summary>
        private ResourceSetupHelper()
        {
            using (new CheckTime("Create ResourceHelper"))
            {
                string dllPath = BasePath + "/" + TEXT_RESOURCE_PRIMARY_DLL;

                Assembly primaryDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath);
                if (primaryDll == null)
                {
                    throw new Exception("primaryDll is not null!");
                }

                resourceManager = new ResourceManager(TEXT_RESOURCE_NAMESPACE, primaryDll);
            }
        }

        /// <summary>
        /// Only a null key is rejected up front. An empty key goes on to the lookup and, finding no
        /// text, comes back as itself, an empty string.
        /// </summary>
        public static string Text(string strPropertyName)
        {
            string strResult = string.Empty;

            if (strPropertyName == null)
            {
                FSLogger.Debug("No Property Name ==> return...");
                return strResult;
            }

            string menuLanguage = MenuLanguageUtil.GetInstance().MenuLanguage();

            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            GetInstance().LoadTextResource(menuLanguage);

            try
            {
                strResult = GetInstance().resourceManager.GetString(strPropertyName, cultureInfo);
                FSLogger.Debug($"  {cultureInfo} - {strPropertyName} : {strResult}");
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
                // continue...
            }

            if (string.IsNullOrWhiteSpace(strResult))
            {
                FSLogger.Exception(new Exception("strResult should not null or empty"));
                strResult = strPropertyName;
                return strResult;
            }

            return strResult;
        }

        /// <summary>
        /// The loaded set here is per instance and keyed by the raw Tizen menu language, which is
        /// converted to a dotnet locale only to build
        /// &lt;BasePath&gt;/&lt;locale&gt;/Tizen.TV.Service.CoBA.Core.Text.resources.dll. Failures
        /// are logged but not recorded, so they are retried on each Text call.
        /// </summary>
        private void LoadTextResource(string menuLanguage)
        {
            try
            {
                // Check if load
                if (dllCultures.Contains(menuLanguage) == true)
                {
                    FSLogger.Debug("[" + menuLanguage + "] resource already loaded");
                    return;
                }

                string dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                string localDllPath = $"{BasePath}/{dotnetLocale}/{TEXT_RESOURCE_LOCAL_DLL}";
                Assembly local = AssemblyLoadContext.Default.LoadFromAssemblyPath(localDllPath);
                FSLogger.Debug("Load dll: " + localDllPath);

                if (local == null)
                {
                    FSLogger.Error("Failed to load Assembly");
                    return;
                }
                FSLogger.Error(local.FullName ?? "");

                dllCultures.Add(menuLanguage);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
                // continue ...
            }
        }
    }
}
