/*
 * Resolves resource file paths and localized strings for the component. GetResourcePath sends the
 * PRINCIPLE sentinel to the common resource location and any other prefix to the package's own
 * resources. Text reads the current menu language on every call and makes sure the satellite text
 * assembly for that culture is loaded from the shared library folder. It then asks the generated
 * Resources class for the string. Cultures whose assembly loaded are kept in a static list, so
 * they are not loaded again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.Loader;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;

using Tizen.Tv.App.CoBA.Text.DHCategory;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    public static class ResourcePath
    {
        public const string PRINCIPLE_PATH = "PRINCIPLE";
    }

    public static class ResourceHelper
    {
        #region Private methods
        #endregion

        #region Public methods
        /// <summary>
        /// resourcePath is joined to fileName with no separator, so it must end with one. Any
        /// exception is logged and an empty string is returned.
        /// </summary>
        public static string GetResourcePath(string fileName, string resourcePath)
        {
            string fullResourcePath = "";

            try
            {
                if (resourcePath == ResourcePath.PRINCIPLE_PATH)
                {
                    fullResourcePath = ResourceUtility.GetCommonResourcePath(fileName);
                }
                else
                {
                    fullResourcePath = ResourceUtility.GetResourcePath(Globals.PACKAGE_ID, resourcePath + fileName);
                }

                FSLogger.DebugC("[%s1] -> [%s2]", fileName, fullResourcePath);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
            return fullResourcePath;
        }
        #endregion

        #region Text
        /// <summary>
        /// Dotnet culture names whose satellite assembly has already loaded successfully.
        /// </summary>
        private static List<string> dllCultures = new List<string>();
        /// <summary>
        /// A null property name returns null. A missing key or a thrown exception also yields null,
        /// so callers must handle it.
        /// </summary>
        public static string Text(string propertyName)
        {
            if (propertyName == null)
            {
                FSLogger.DebugC("No Property Name ==> return...");
                return null;
            }

            string menuLanguage = MenuLanguageUtil.GetInstance().MenuLanguage();
            CultureInfo cultureInfo = menuLanguage.ConvertTizenLocaleToCultureInfo();
            LoadTextResourceByCultureInfo(menuLanguage);
            string localizedText = null;
            try
            {
                localizedText = Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.DebugC(" %s1 - %s2 : %s3", cultureInfo?.ToString(), propertyName, localizedText);
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            return localizedText;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                var cinfo = menuLanguage.ConvertTizenLocaleToDotnetLocale();
                if (dllCultures.Contains(cinfo))
                {
                    FSLogger.DebugC("[%s1] resource already loaded", cinfo);
                    return;
                }
                // SHARED_LIB_PATH already ends in a slash, giving for example
                // BASE/shared/res//ko-KR/. The culture is recorded only after a successful load,
                // so a failed load is tried again on the next Text call.
                string dllPath = Globals.SHARED_LIB_PATH + "/" + cinfo + "/";
                FSLogger.DebugC("Load dll path : %s1", dllPath);
                Assembly LoadDll = AssemblyLoadContext.Default.LoadFromAssemblyPath
                    (dllPath + Globals.TEXT_RESOURCE_LOCAL_DLL);
                if (LoadDll == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.ErrorC(LoadDll.FullName);
                dllCultures.Add(cinfo);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
        #endregion
    }
}
