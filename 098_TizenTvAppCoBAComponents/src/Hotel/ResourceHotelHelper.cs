/*
 * Looks up localized hotel text for the current TV menu language. Text converts the menu language
 * to a CultureInfo and first makes sure that culture's satellite resource assembly is loaded from
 * the package's shared/res folder. It then queries the generated Resources.ResourceManager. The
 * base path and the list of loaded locales are static and shared by every call. Failures are
 * logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Loader;
using Tizen.Applications;
using Tizen.Tv.App.CoBA.Text.Hotel;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    internal static class ResourceHotelHelper
    {
        /// <summary>
        /// The path is recomputed while basePath is empty, so if GetPackage throws, the field stays
        /// empty and the next access tries again. If GetPackage returns null, concatenating null
        /// gives "/shared/res/", which is not empty and so stays cached.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (string.IsNullOrEmpty(basePath))
                {
                    try
                    {
                        Package p = PackageManager.GetPackage(PACKAGE_ID);
                        basePath = p?.RootPath + "/shared/res/";

                        FSLogger.Debug($"[{PACKAGE_ID}] Resource Base Path : [{basePath}]");
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error("Failed to get package details for " + PACKAGE_ID + ". Exception: " + ex.StackTrace);
                    }
                }

                return basePath;
            }
        }

        public static readonly string PACKAGE_ID = "com.quavilor.ep.coba.hotel";

        private static string basePath = string.Empty;

        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHotel.resources.dll";

        /// <summary>
        /// Holds the dotnet locale names whose satellite assembly has loaded. A locale is added
        /// only after a successful load, so a failed locale is retried on every Text call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        /// <summary>
        /// A null or empty key returns string.Empty. A key whose text in the current culture is
        /// null, empty or whitespace, or whose lookup throws, returns the key itself; for example,
        /// Text("MISSING_ID") gives "MISSING_ID".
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

            // This runs before GetString so the satellite assembly for this culture is already in
            // the default load context when the ResourceManager resolves it. Any error here is
            // swallowed and does not stop the lookup.
            LoadTextResourceByCultureInfo(menuLanguage);

            try
            {
                strResult = Resources.ResourceManager.GetString(strPropertyName, cultureInfo);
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
                    // BASE_PATH already ends in "/". For a menu language mapped to "fr-CH", this
                    // gives ".../shared/res//fr-CH/", and the file loaded from it is
                    // TextResourceHotel.resources.dll.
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
    }
}
