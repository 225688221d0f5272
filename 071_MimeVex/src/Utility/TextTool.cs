/*
 * Text helpers for display and localization. They choose the app name string based on a region
 * check, turn raw status and value strings into localized or trimmed display text, and test for
 * disconnected-like states. They also read a resource string by id and culture, and load the base
 * resource assembly plus one language satellite assembly from the package's bin folder.
 */
using System;
using Tizen.Applications;
using SmartThingsAppResources.TextResources;
using ZenlaLix.Common;

using System.Text.RegularExpressions;
using System.Globalization;
using System.Runtime.Loader;
using System.Linq;

namespace MimeVex.Utility
{
    public static class TextTool
    {
        /// <summary>
        /// Returns one of two resource strings, chosen by whether
        /// RendaVan.Common.CommonUtility.IsChinaSet() returns true.
        /// </summary>
        public static string GetSTNameText()
        {
            if (RendaVan.Common.CommonUtility.IsChinaSet())
            {
                return Resources.COM_SID_QUAVILOR_CONNECT;
            }
            return Resources.TV_SID_SMARTTHINGS;
        }

        /// <summary>
        /// Text must not be null, because calling Equals on a null string throws
        /// NullReferenceException. The three known status words are swapped for localized strings.
        /// Other text is trimmed by regex, and anything unmatched is returned unchanged with an
        /// error log.
        /// </summary>
        public static string UpdateStateText(this string text)
        {
            string convertedText = string.Empty;

            if (text.Equals("Connected"))
            {
                convertedText = Resources.SID_CONNECTED;
                Logger.Info(text + " --> " + convertedText);
            }
            else if (text.Equals("Disconnected"))
            {
                convertedText = Resources.COM_TV_SID_DISCONNECTED_KR_BLANK;
                Logger.Info(text + " --> " + convertedText);
            }
            else if (text.Equals("Checking Status"))
            {
                convertedText = Resources.TV_SID_SMARTTHINGS_MOBILE_CHECKING_STATUS;
                Logger.Info(text + " --> " + convertedText);
            }
            else if (text.Contains("00000"))
            {
                // Drops a run of five zeros after the fractional digits. For example, "12.500000"
                // backtracks to capture "12.5" before "00000" and becomes "12.5".
                convertedText = Regex.Replace(text, @"([0-9]*.[0-9]+)00000", "$1");
                Logger.Info(text + " --> " + convertedText);
            }
            else if (text.Contains(":00"))
            {
                // Drops a trailing seconds field, so "10:30:00" becomes "10:30". Text such as
                // "10:00" contains ":00" but has no second colon group, so the regex leaves it
                // unchanged.
                convertedText = Regex.Replace(text, @"([0-9]{1,2}:[0-9]{1,2}):00", "$1");
                Logger.Info(text + " --> " + convertedText);
            }
            else
            {
                convertedText = text;
                Logger.Error("There is no contains text for converting. text : " + text);
            }

            return convertedText;
        }

        /// <summary>
        /// Treats "Checking Status" as disconnected, the same as "Disconnected". Both the raw
        /// English words and their localized resource strings match, so it works before or after
        /// UpdateStateText.
        /// </summary>
        public static bool IsDisconnected(this string text)
        {
            if (text.Equals("Disconnected")
                || text.Equals(Resources.COM_TV_SID_DISCONNECTED_KR_BLANK)
                || text.Equals("Checking Status")
                || text.Equals(Resources.TV_SID_SMARTTHINGS_MOBILE_CHECKING_STATUS))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When no culture is passed, Resources.Culture is used. A null ResourceManager or a null
        /// lookup result yields an empty string instead of null.
        /// </summary>
        public static string GetTextResourceDirectly(string sid, CultureInfo cultureParam = null)
        {
            if( cultureParam == null)
            {
                cultureParam = Resources.Culture;
            }

            return Resources.ResourceManager?.GetString(sid, cultureParam)?? string.Empty;
        }

        /// <summary>
        /// Returns true once both assemblies are loaded. Any exception outside the inner fallback
        /// is logged and returns false, including a failure of the en-US fallback load itself.
        /// </summary>
        public static bool LoadTextResources(string currentLanguage)
        {
            Logger.Start();

            try
            {
                Logger.Info("Current language : " + currentLanguage);

                var runtimeConfig = RendaVan.Config.RuntimeConfig.Instance;
                string resourceToLoad = runtimeConfig.CurrentSelectedLanguage;

                if (currentLanguage.IsNullOrEmpty() == true)
                {
                    Logger.Error("ConvertTizenLocaleToDotnetLocale return invalid value, so just use default lang code en-US");
                    resourceToLoad = "en-US";
                }
                string rootDir = Tizen.Applications.PackageManager.GetPackage("com.quavilor.tv.digitalbutler-app").RootPath + "/bin/";

                // The satellite folder is named after currentLanguage, so "ko-KR" loads rootDir +
                // "ko-KR/" + the resources dll.
                resourceToLoad = currentLanguage;
                Logger.Info("Load dll path : " + rootDir);
                // The base resource assembly is loaded before the satellite assembly. If this load
                // fails, control goes straight to the outer catch and the method returns false.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(rootDir + "SmartThingsAppResources.dll");

                try
                {
                    Logger.Info("current culture name: " + resourceToLoad);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(rootDir + resourceToLoad + "/SmartThingsAppResources.resources.dll");
                }
                catch (Exception e)
                {
                    Logger.Error("Message : " + e.Message);
                    Logger.Error("Stack : " + e.StackTrace);
                    Logger.Error("currentLanguage : " + currentLanguage);
                    Logger.Error("dllLanguage : " + resourceToLoad);
                    // If the requested language's satellite cannot be loaded, the en-US satellite
                    // is tried instead, and en-US is then recorded as the selected language.
                    resourceToLoad = "en-US";
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(rootDir + resourceToLoad + "/SmartThingsAppResources.resources.dll");
                }

                Logger.Info("resource load done.");
                // Saves the language that was actually loaded, which may be the en-US fallback
                // rather than currentLanguage.
                runtimeConfig.CurrentSelectedLanguage = resourceToLoad;

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception: " + e.Message);
                return false;
            }
        }
    }
}
