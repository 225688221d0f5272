/*
 * Looks up localized text for a property name in the menu language read from configuration. Text
 * converts that language to a culture and has LoadTextResourceByCultureInfo load the culture's
 * resource assembly from the package's shared resource folder. It then asks the generated resource
 * manager for the string. Cultures that loaded are kept in a shared static list, so a culture that
 * loaded once is skipped on later calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;

namespace ResourceMVMobile.ResourceMVMobile
{
    public static class ResourceHelper
    {
        public static string BASE_PATH
        {
            get
            {
                // The path is built on first use and cached, so later reads return it without
                // asking the package manager again.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug("[MVP] [" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceMVMobile.resources.dll";
        /// <summary>
        /// Holds converted locale names whose assembly loaded. A name is added only after a
        /// successful load, so a culture that failed is tried again on the next call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.mvmobile";
        private static string basePath = null;

        public static string Text(string propertyName)
        {
            FSLogger.Debug("[MVP] Ver.2");

            // A null name returns null before any config read or assembly load happens.
            if (propertyName == null)
            {
                FSLogger.Debug("[MVP] No Property Name ==> return...");
                return null;
            }

            string locale;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MenuLanguage, out locale);

            CultureInfo forLocale = LanguageUtil.ConvertTizenLocaleToCultureInfo(locale);
            // The raw menu language is passed here, not forLocale, because the loader does its own
            // conversion to get the folder name.
            LoadTextResourceByCultureInfo(locale);

            string result;
            try
            {
                result = Tizen.Tv.App.CoBA.MVMobile.Text.TextResources.Resources.ResourceManager.GetString(propertyName, forLocale);
                FSLogger.Debug(string.Format("[MVP]  {0} - {1} : {2}", forLocale, propertyName, result));
            }
            catch(Exception e)
            {
                // Any lookup failure is logged and turned into null, so callers get null both for
                // a null name and for a failed lookup.
                FSLogger.Exception(e);
                result = null;
            }
            return result;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string convertedLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                if (dllCultures.Contains(convertedLocale))
                {
                    FSLogger.Debug("[MVP] [" + convertedLocale + "] resource already loaded");
                    return;
                }
                // For a converted name X, the file loaded is BASE_PATH + "/X/" +
                // TEXT_RESOURCE_LOCAL_DLL.
                string localeDllPath = BASE_PATH + "/" + convertedLocale + "/";
                FSLogger.Debug("[MVP] Load dll path : " + localeDllPath);

                Assembly asm = AssemblyLoadContext.Default.LoadFromAssemblyPath(localeDllPath + TEXT_RESOURCE_LOCAL_DLL);
                if (asm == null)
                {
                    FSLogger.Error("[MVP] Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.Error("[MVP] " + asm.FullName);
                dllCultures.Add(convertedLocale);
            }
            catch (Exception e)
            {
                // Load errors, such as a file that does not exist, are logged and swallowed. Text
                // still runs its lookup afterwards.
                FSLogger.Error(e);
            }
        }
    }
}
