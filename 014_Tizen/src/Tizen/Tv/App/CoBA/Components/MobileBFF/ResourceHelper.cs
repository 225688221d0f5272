/*
 * Resolves image file paths and localized strings for this component. GetResourcePath turns a file
 * name into a full path, taken either from the common resource area or from this component's
 * resource package. Text reads the menu language on every call and first makes sure that
 * language's satellite resource assembly is loaded from ResourceLiveTV.RESOURCE_BASE_PATH. It then
 * looks the key up through the generated Resources class for that culture. Each loaded locale is
 * kept in a static list, so its assembly is loaded once per process, and errors are logged and
 * turned into an empty or null result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Text.LiveTV;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    public static class ResourceHelper

    {
        /// <summary>
        /// Package identifier passed to ResourceUtility for image paths outside the common area; it
        /// is a different value from ResourceLiveTV.PACKAGE_ID, which locates the installed
        /// directory holding the text assemblies.
        /// </summary>
        public static readonly string PACKAGE_ID = "CompMobileBFF.CompMobileBFF.TextResource.Resources";
        private const string TEXT_RESOURCE_LOCAL_DLL = "TextResourceLiveTV.resources.dll";
        /// <summary>
        /// Dotnet locale names whose resource assembly loaded. A locale is added only after a load
        /// succeeds, so a failed load is tried again on the next Text call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        public static string GetResourcePath(string fileName, string resourcePath)
        {
            FSLogger.Info("  Sending string fileName " + fileName + "  resourcePath " + resourcePath + " ");
            string pathToImage = "";
            
                    try
                    {
                        // "PRINCIPLE" works as a switch, not a folder: it selects the common
                        // resource area and ignores the folder argument.
                        if (resourcePath == "PRINCIPLE")
                        {
                            FSLogger.Info("  [A]");
                            pathToImage = ResourceUtility.GetCommonResourcePath(fileName);
                        }
                        else
                        {
                            FSLogger.Info("  [B]");
                            // The folder and file name are joined with no separator, so the caller
                            // supplies the trailing slash; for example "SOURCE/" plus "a.svg"
                            // gives "SOURCE/a.svg".
                            pathToImage = ResourceUtility.GetResourcePath(PACKAGE_ID, resourcePath + fileName);
                        }
                        FSLogger.Debug("  [" + fileName + "] -> [" + pathToImage + "]");



                    }catch(Exception e)
                    {
                        FSLogger.Error(e);
                    }

            // Still "" if the lookup threw, so callers get an empty path instead of an exception.
            return pathToImage;
        }


        public static string Text(string propertyName)
        {
            FSLogger.Info("  [X]");
            // A null key gives null here, while ResourceLiveTV.Text's default branch gives "".
            if (propertyName == null)
            {
                FSLogger.Debug("No Property Name ==> return...");
                return null;
            }
            FSLogger.Info("  [Y]");

            string menuLanguage = MenuLanguageUtil.GetInstance().MenuLanguage();

            FSLogger.Info("  menuLanguage " + menuLanguage);
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            FSLogger.Error("  cultureInfo  [ "+ cultureInfo +" ]");
            
            // Loads the language's resource assembly before the lookup below, so GetString can
            // find strings for that culture.
            LoadTextResourceByCultureInfo(menuLanguage);
            string resource = null;
                try
                {
                    // ResourceManager.GetString returns null when the key is found neither in this
                    // culture nor in its fallbacks, and an exception also leaves null.
                    resource = Tizen.Tv.App.CoBA.Text.LiveTV.Resources.ResourceManager.GetString(propertyName, cultureInfo);
                    FSLogger.Error(string.Format("  {0} - {1} : {2}", cultureInfo, propertyName, resource));
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            
            return resource;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string dotneMenuLanguage = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // A locale that is already recorded skips the load, so repeated Text calls in the
                // same language cost only this list check.
                if (dllCultures.Contains(dotneMenuLanguage) == true)
                {
                    FSLogger.Debug(" [" + dotneMenuLanguage + "] resource already loaded");
                    return;
                }

                string targetPath = ResourceLiveTV.RESOURCE_BASE_PATH + "/" + dotneMenuLanguage + "/";

                FSLogger.Error(" Load dll path : " + targetPath );
                
                // A missing or unreadable file throws and is caught below, so the locale is not
                // recorded and the load is tried again next time.
                Assembly asm = AssemblyLoadContext.Default.LoadFromAssemblyPath(targetPath + TEXT_RESOURCE_LOCAL_DLL);
                if(asm == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }

                FSLogger.Error(asm.FullName??"");
                dllCultures.Add(dotneMenuLanguage);
                
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return;
            
        }
    }
}
