/*
 * Looks up localized live-TV strings from text-resource assemblies kept under the package's
 * shared/res directory. The singleton instance, built on first use, loads the primary resource
 * assembly and wraps it in one ResourceManager. Each Text call reads the current menu language and
 * loads that culture's satellite assembly at most once. It then asks the ResourceManager for the
 * string in that culture, returning the key itself when nothing usable comes back. BASE_PATH is
 * asked of the package manager on first access and cached after that.
 */
using System;
using System.Resources;
using System.Runtime.Loader;
using System.Collections.Generic;
using System.Globalization;

using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class ResourceHelper : Singleton<ResourceHelper>
    {
        private ResourceManager resourceManager = null;

        private static readonly string TEXT_RESOURCE_NAMESPACE = "Tizen.Tv.App.CoBA.Text.LiveTV.Resources";

        //If You use this component at other package, Please update PACKAGE_ID with your package.
        private static readonly string PACKAGE_ID = ResourceLiveTV.PACKAGE_ID;
        private static readonly string TEXT_RESOURCE_PRIMARY_DLL = "TextResourceLiveTV.dll";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceLiveTV.resources.dll";

        /// <summary>
        /// Holds the .NET culture names whose satellite assembly has loaded, shared by every
        /// caller. A name is added only after a successful load, so a culture that failed is tried
        /// again on the next Text call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        private static string basePath = null;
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

        private ResourceHelper()
        {
            //If you want use own resource for each component, please change/make text resource dll based on namespace
            using (new CheckTime("Create ResourceHelper"))
            {
                string primaryDllPath = BASE_PATH + "/" + TEXT_RESOURCE_PRIMARY_DLL;
                var primaryDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(primaryDllPath);
                if (primaryDll == null)
                    throw new Exception("primaryDll is not null!");

                // Culture-specific lookups rely on the satellite assemblies that
                // LoadTextResourceByCultureInfo loads into the same default context.
                resourceManager = new ResourceManager(TEXT_RESOURCE_NAMESPACE, primaryDll );
            }

        }

        /// <summary>An image of the live-TV package: shared/res/&lt;folder&gt;&lt;fileName&gt; (folder as "HOME/").</summary>
        public static string GetResourcePath(string fileName, string folder = "")
        {
            // No separator is inserted, so folder must end with its own slash: ("logo.png",
            // "HOME/") gives BASE_PATH + "HOME/logo.png".
            return BASE_PATH + folder + fileName;
        }

        public static string Text(string propertyName)
        {
            if (propertyName == null)
            {
                FSLogger.Debug($"No Property Name ==> return...");
                return null;
            }

            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            // The load runs before the lookup so the satellite for this language is present when
            // GetString resolves cultureInfo.
            LoadTextResourceByCultureInfo(menuLanguage);

            string text = null;
            try
            {
                text = Singleton<ResourceHelper>.GetInstance().resourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Debug($" {cultureInfo} - {propertyName} : {text}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // A missing, blank or failed lookup falls back to the key: Text("COM_TV_SID_ON_NOW")
            // returns "COM_TV_SID_ON_NOW" when no culture has that entry.
            if (string.IsNullOrWhiteSpace(text))
            {
                FSLogger.Exception(new Exception("result should not null or empty"));
                text = propertyName;

            }

            return text;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string dotnetLang = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                if (dllCultures.Contains(dotnetLang))
                {
                    FSLogger.Debug("[" + dotnetLang + "] resource already loaded");
                    return;
                }

                string dllDirPath = ResourceLiveTV.RESOURCE_BASE_PATH + "/" + dotnetLang + "/";
                FSLogger.Debug("Load dll path : " + dllDirPath);

                // The path is RESOURCE_BASE_PATH/<.NET culture>/TextResourceLiveTV.resources.dll.
                // Any exception from here on is logged, and the culture stays unrecorded.
                var resourceDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllDirPath + TEXT_RESOURCE_LOCAL_DLL);
                if (resourceDll == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }

                FSLogger.Error(resourceDll.FullName ?? "");

                dllCultures.Add(dotnetLang);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

    }
}
