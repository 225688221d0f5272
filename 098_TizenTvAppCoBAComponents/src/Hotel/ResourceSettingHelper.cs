/*
 * Resolves localized text for the setting package, whose resource assemblies live under that
 * package's shared/res folder. The singleton instance owns a ResourceManager built once over the
 * primary text assembly. Static Text first loads the current menu culture's satellite assembly,
 * then asks that ResourceManager, falling back to the key on failure. The class also builds icon
 * paths for Principle FLUX images, setting package files and a resource package folder chosen by
 * display model.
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
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    public class ResourceSettingHelper : Singleton<ResourceSettingHelper>
    {
        private static readonly string TEXT_RESOURCE_NAMESPACE = "Tizen.Tv.App.CoBA.Text.Setting.Resources";
        private static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting";

        private static readonly string TEXT_RESOURCE_PRIMARY_DLL = "TextResourceSetting.dll";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSetting.resources.dll";

        private static List<string> dllCultures = new List<string>();

        private ResourceManager resourceManager = null;

        private static string basePath = null;
        /// <summary>
        /// Computed once: the null check only fires on the first access, so whatever
        /// PackageManagerAgent returns then, even an empty path, is kept for the life of the
        /// process.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug($"[{PACKAGE_ID}] Base Path : [{basePath}]");
                }

                return basePath;
            }
        }

        /// <summary>
        /// The ResourceManager reads neutral resources from the primary assembly under
        /// TEXT_RESOURCE_NAMESPACE, so the primary assembly must load first. A null result from the
        /// load throws, so the instance is never left without a ResourceManager.
        /// </summary>
        private ResourceSettingHelper()
        {
            using (new CheckTime("Create ResourceSettingHelper"))
            {
                string dllPath = BASE_PATH + "/" + TEXT_RESOURCE_PRIMARY_DLL;

                Assembly primaryDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath);
                if (primaryDll == null)
                {
                    throw new Exception("primaryDll is not null!");
                }

                resourceManager = new ResourceManager(TEXT_RESOURCE_NAMESPACE, primaryDll);
            }
        }

        /// <summary>
        /// A null or empty key gives string.Empty. A blank result, or a lookup that throws, gives
        /// the key itself, so a missing "COM_SID_OK" shows as "COM_SID_OK".
        /// </summary>
        public static string Text(string strPropertyName)
        {
            string strResult = string.Empty;
            FSLogger.Debug("Ver.2");

            if (string.IsNullOrEmpty(strPropertyName))
            {
                FSLogger.Exception(new Exception("propertyName should not null or empty"));
                return strResult;
            }

            string menuLanguage = MenuLanguageUtil.GetInstance().MenuLanguage();
            FSLogger.Debug("menuLanguage: " + menuLanguage);

            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            FSLogger.Debug($"cultureInfo: {cultureInfo}");

            LoadTextResourceByCultureInfo(menuLanguage);

            try
            {
                strResult = GetInstance().resourceManager.GetString(strPropertyName, cultureInfo);
                FSLogger.Debug($" {cultureInfo} - {strPropertyName} : {strResult}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                //continue ...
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
        /// The loaded set is keyed by dotnet locale, so two menu languages that map to the same
        /// locale share one load. A failed load is not recorded and is attempted again on the next
        /// call.
        /// </summary>
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            // fr-CH
            try
            {
                // language locale
                string dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                //Check if load
                if (dllCultures.Contains(dotnetLocale))
                {
                    FSLogger.Debug("[" + dotnetLocale + "] resource already loaded");
                    return;
                }
                else
                {
                    string dirName = BASE_PATH + "/" + dotnetLocale + "/";
                    FSLogger.Debug("Load dll path : " + dirName);

                    //Struct string path
                    Assembly local = AssemblyLoadContext.Default.LoadFromAssemblyPath(dirName + TEXT_RESOURCE_LOCAL_DLL);
                    if (local == null)
                    {
                        FSLogger.Error("Failed to load Assembly");
                        return;
                    }
                    FSLogger.Error(local.FullName ?? "");

                    dllCultures.Add(dotnetLocale);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                //continue ...
            }
        }

        /// <summary>
        /// Tizen Lite devices get the PNG variant and others the SVG. For example,
        /// GetPrincipleFluxPath("arrow") asks for FLUX/arrow.png or FLUX/arrow.svg under the
        /// PRINCIPLE resources.
        /// </summary>
        public static string GetPrincipleFluxPath(string image)
        {
            if (FSSystemProperty.IsTizenLite)
            {
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".png");
            }
            else
            {
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".svg");
            }
        }

        public static string GetResourcePath(string image)
        {
            return ResourceUtility.GetResourcePath(PACKAGE_ID, image);
        }

        private static string resourceePath = null;
        /// <summary>
        /// Picks the wall or normal resource package; for example, it gives
        /// com.quavilor.tv.coba.setting.res.wall when FSSystemProperty.IsTheWall is true. The
        /// result is cached on the first read, so IsTheWall is checked only once.
        /// </summary>
        public static string RESOURCE_PATH
        {
            get
            {
                if (resourceePath == null)
                {
                    string resPath = PACKAGE_ID + (FSSystemProperty.IsTheWall ? ".res.wall" : ".res.normal");

                    resourceePath = PackageManagerAgent.GetInstance().Path(resPath) + "/shared/res/";
                    FSLogger.Debug($"[{resPath}] Resource Path : [{resourceePath}]");
                }

                return resourceePath;
            }
        }
    }
}
