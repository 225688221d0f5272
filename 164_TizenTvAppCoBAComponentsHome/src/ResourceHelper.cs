/*
 * Maps a property name to localized text for the current menu language, and maps file names to
 * resource paths under this package. Before each lookup, Text loads that language's satellite
 * assembly from BASE_PATH, once per culture, and then asks the Resources manager for the string.
 * BASE_PATH and the list of loaded cultures are static and shared by every caller. The
 * ResourceLauncher, ResourceTab and ResourceTopBanner classes route all their text and most of
 * their image lookups through this class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Text.Home;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Built on first read from the package install path plus "/shared/res/" and cached in
        /// basePath, so later reads skip the package manager call.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", LogOption.LineInfo(), PACKAGE_ID, basePath);
                }

                return basePath;
            }
        }

        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHome.resources.dll";
        /// <summary>
        /// Holds the culture names whose satellite assembly has already been loaded; a name is
        /// added only after a load succeeds, so a failed culture is tried again on the next Text
        /// call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.newhome";
        private static string basePath = null;

        /// <summary>
        /// Reading BASE_PATH for the log line forces the lazy path lookup to run here rather than
        /// on the first Text call.
        /// </summary>
        public static void Prepare()
        {
            FSLogger.DebugC("ResourceHome BasePath: %s1", LogOption.LineInfo(), BASE_PATH);
        }

        /// <summary>
        /// Returns null when propertyName is null or when the lookup throws; otherwise it returns
        /// whatever GetString gives for the current menu culture.
        /// </summary>
        public static string Text(string propertyName)
        {
            FSLogger.DebugC("Ver.2", LogOption.LineInfo());
            if (propertyName == null)
            {
                FSLogger.DebugC("No Property Name ==> return...", LogOption.LineInfo());
                return null;
            }

            // The menu language is read again on every call, so a language change takes effect on
            // the next lookup without any reset.
            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            global::System.Globalization.CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo ( menuLanguage );
            // Runs before GetString so the satellite assembly for the menu language is already in
            // the default load context when the lookup happens.
            LoadTextResourceByCultureInfo ( menuLanguage );

            string text = null;
            try
            {
                text = Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.DebugC ( " %s1 - %s2 : %s3", LogOption.LineInfo ( ), cultureInfo?.ToString ( ), propertyName, text );
            }
            catch ( Exception ee )
            {
                FSLogger.Exception ( ee, LogOption.LineInfo ( ) );
            }

            return text;
        }

        public static string GetPath(string filename)
        {
            return ResourceUtility.GetResourcePath(PACKAGE_ID, filename);
        }


        /// <summary>
        /// Turns the Tizen locale into a .NET culture name, then loads BASE_PATH, a folder with
        /// that name, and the text resource dll; any exception is logged and swallowed, so Text
        /// still proceeds to the lookup.
        /// </summary>
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string dotnetCulture = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                if (dllCultures.Contains(dotnetCulture))
                {
                    FSLogger.DebugC ( "[%s1] resource already loaded", LogOption.LineInfo ( ), dotnetCulture );
                    return;
                }

                string dllResourceFilePath = BASE_PATH + "/" + dotnetCulture + "/";
                FSLogger.DebugC ( "Load dll path : %s1", LogOption.LineInfo ( ), dllResourceFilePath );
                Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllResourceFilePath + TEXT_RESOURCE_LOCAL_DLL);

                if (assembly == null)
                {
                    FSLogger.ErrorC ( "Failed LoadFromAssemblyPath", LogOption.LineInfo ( ) );
                    return;
                }
                
                FSLogger.ErrorC ( "%s1", LogOption.LineInfo ( ), assembly.FullName );

                // Recording the culture only after a successful load makes every later call for it
                // return early at the Contains check.
                dllCultures.Add ( dotnetCulture );
            }
            catch (Exception ee)
            {
                FSLogger.Error ( ee, LogOption.LineInfo ( ) );
            }
        }
    }
}
