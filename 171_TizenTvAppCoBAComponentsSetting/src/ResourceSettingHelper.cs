/*
 * Resolves text and file paths for the screen-ratio setting package. Text reads the menu language,
 * makes sure the matching culture's text resource assembly has been loaded from the package
 * directory, then looks the key up in that culture; the path helpers build locations under the
 * package's install path or through the UI resource utility. BASE_PATH and the list of loaded
 * cultures are static state shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Tizen.TV.Service.CoBA.Common;
using System.Globalization;
using Tizen.TV.Application.Utility;
using System.Runtime.Loader;
using System.Reflection;
using Tizen.Tv.App.CoBA.Text.Setting;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class ResourceSettingHelper
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting.screenratio";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSettingScreenRatio.resources.dll";
        /// <summary>
        /// Culture names whose resource assembly has loaded; a name is added only after a
        /// successful load, so a failed culture is retried on the next lookup.
        /// </summary>
        private static List<String> dllCultures = new List<string>();

        /// <summary>
        /// On first read, asks the package manager for the install path of PACKAGE_ID and caches
        /// it; a null answer is not cached and is requested again on the next read.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if(basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug($"Screen Ratio: [{PACKAGE_ID}] Base Path : [{basePath}]");
                }
                return basePath;
            }
        }

        private static string basePath = null;

        /// <summary>
        /// Reading BASE_PATH here forces the path lookup ahead of the first text request.
        /// </summary>
        public static void Prepare()
        {
            FSLogger.Info($"ResourceSetting BasePath: {BASE_PATH}");
        }

        /// <summary>
        /// Throws when the key is null or empty, and also when the lookup throws or yields null or
        /// empty, because a caught exception leaves result as the empty string.
        /// </summary>
        public static string Text(string propertyName)
        {
            FSLogger.Info("Ver.2");
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new Exception("propertyName should not null or empty");
            }

            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            FSLogger.Info($"menuLanguage: {menuLanguage}");

            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            FSLogger.Info($"cultureInfo: {cultureInfo}");

            // Runs before GetString so that the culture's resource assembly is already loaded when
            // the lookup happens.
            LoadTextResourceByCultureInfo(menuLanguage);

            string result = "";
            try
            {
                FSLogger.Info($" {cultureInfo} - {propertyName} : {result}");
                result = Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Info($" {cultureInfo} - {propertyName} : {result}");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            if (String.IsNullOrEmpty(result))
            {
                throw new Exception("result should not null or empty");
            }
            return result;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string cultureName = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                if (dllCultures.Contains(cultureName))
                {
                    FSLogger.Info($"[{cultureName}] resource already loaded");
                    return;
                }

                // For base path B and converted culture name C, the file loaded is
                // B/C/TextResourceSettingScreenRatio.resources.dll.
                string path = BASE_PATH + "/" + cultureName + "/";

                FSLogger.Info($"Load dll path : {path}");

                // 해당 경로 dll 로드.
                Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_LOCAL_DLL);
                if(assembly == null)
                {
                    FSLogger.Error($"Failed LoadFromAssemblyPath");
                    return;
                }

                FSLogger.Error($"{assembly.FullName ?? ""}");

                dllCultures.Add(cultureName);
            }
            catch (global::System.Exception e)
            {
                // Load failures are only logged, so Text still attempts the lookup with whatever
                // resources are already available.
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// principleFlux resource path
        /// </summary>
        public static string GetPrincipleFluxPath(string image)
        {
            // Tizen Lite requests PNG images and other systems SVG; for image "x" the requested
            // file is FLUX/x.png or FLUX/x.svg.
            if(FSSystemProperty.IsTizenLite)
            {
                return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/"+ image + ".png");
            }
            else
            {
                return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".svg");
            }
        }

        public static string GetResourcePath(string image)
        {
            return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath(PACKAGE_ID, image);
        }

        public static string GetLocalResourcePath(string image)
        {
            // Appends image as given after BASE_PATH + "/shared/res/", so "icon.json" gives
            // B/shared/res/icon.json for base path B.
            return BASE_PATH + "/shared/res/" + image;
        }
    }
}
