/*
 * Static helpers used across the service. They cover resource paths, UTC timestamps, text fix-ups
 * for right-to-left screens, TTS text joining, toast launching, the network-gateway check, and
 * turning the Tizen menu locale into a .NET culture for the text resources. Each method stands
 * alone and shares no state with the others. InitMenuLanguage depends on TizenToDotnetLocale to
 * produce a name that CultureInfo accepts.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.System.Information;
using Tizen.TV.UIFW.UIConfig;
using tvSsoApi = Tizen.TV.Service.Sso;
using NetAPIs = Tizen.TV.Network.TVConnection.NetworkProfileAPIs;

namespace NudgeService.Common
{
    public class Util
    {
        public static string GetImageUrlInSSOResource(string filename)
        {
            // Resolves the file inside the "org.tizen.sso" package's resource directory, not this
            // app's own directory.
            string path = ResourceUtility.GetResourcePath("org.tizen.sso", filename);
            return path;
        }

        public static int GetTimestamp()
        {
            // Whole seconds since 1970-01-01 UTC; the fractional part is dropped by the cast to
            // int.
            int ts = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
            Logger.Info("Time stamp: " + ts);
            return ts;
        }

        public static string GetKPITimeStamp()
        {
            // The 's' sortable pattern gives yyyy-MM-ddTHH:mm:ss in UTC, with no zone suffix.
            string ts = DateTime.UtcNow.GetDateTimeFormats('s')[0].ToString();
            return ts;
        }

        /// <summary>
        /// Check It is In reversed to "",(),[] or not
        /// </summary>
        /// <returns>In Reversed return true, and not return false</returns>
        public static bool IsOSDReversed()
        {
            return ( Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.RTL );
        }

        /// <summary>
        ///  This function converts '(', ')', '[', ']' if OSD is reversed.
        /// </summary>
        /// <param name="text">original text</param>
        /// <returns>proper text for reversed OSD</returns>
        public static string ConvertBracketIfReverseOSD(string text)
        {
            // A null text throws at the first Replace.
            string _text = text;
            //'&' in string can lead a wrong description to UIGenie, so needs to be replaced to HTML code which means '&'
            _text = _text.Replace("&", "&#38;");

            //OSD 가 Reverse 인 경우.
            if ( IsOSDReversed() )
            {
                // Under RTL, "A (B)" becomes "A &#x200e;(B)&#x200e;". The mark goes before each
                // opening bracket and after each closing one.
                _text = _text.Replace("(", "&#x200e;(");
                _text = _text.Replace(")", ")&#x200e;");
                _text = _text.Replace("[", "&#x200e;[");
                _text = _text.Replace("]", "]&#x200e;");
                //\u200e is a kind of blank letter which is not visible in UI.
            }

            return _text;
        }

        public static void LaunchSystemToast(string message)
        {
            Logger.Start();

            AppControl sendData = new AppControl();
            sendData.ApplicationId = "org.tizen.alert-syspopup";
            sendData.Operation = AppControlOperations.Default;
            sendData.ExtraData.Add("type", "toast");
            sendData.ExtraData.Add("text", message);
            sendData.ExtraData.Add("timeout", "4");
            // Asks the system popup app to show the message as a toast with a timeout of "4", then
            // blocks the calling thread for one second.
            AppControl.SendLaunchRequest(sendData);
            Thread.Sleep(1000);

            Logger.End();
        }

        /// <summary>
        /// True when s equals either of the two localized resource strings. ConcatTtsText then
        /// joins with a bare "," instead of ", ".
        /// </summary>
        private static bool IsNotPauseSymbol(string s) => s == ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON", null) ||
                                                          s == ResourceText.R("TV_SID_DISABLED", null);

        public static string ConcatTtsText(string s1, string s2)
        {
            Logger.Info(" ");
            // An empty first part returns s2 unchanged. For example, ("", "OK") gives "OK" and
            // ("Save", "OK") gives "Save, OK".
            if (s1 == "")
                return s2;
            else if (IsNotPauseSymbol(s2) == false)
                return s1 + ", " + s2;
            else
                return s1 + "," + s2;
        }

        /// <summary>
        /// Get application version
        /// </summary>
        public static string GetAppVersion()
        {
            // Returns null when the package lookup yields null.
            return Tizen.Applications.PackageManager.GetPackage("com.quavilor.tv.AccountNudgeService")?.Version;
        }

        /// <summary>
        /// Compare string with specific culture info. ("en-US")
        /// </summary>
        public static bool IsTextStartsWithEN(string src, string str) 
            => src.StartsWith(str, false, new CultureInfo("en-US"));

        /// <summary>
        /// Return Net open or not. True is connected Internet.
        /// </summary>
        public static bool GetInternetConnState()
        {
            Logger.Start();
            bool defaultGateway = false;
            // The flag starts false and is true only if the network API reports a default gateway.
            NetAPIs.ConnProfileCheckDefaultGateway(ref defaultGateway);
            Logger.End();
            return defaultGateway;
        }
        /// <summary>
        /// Initialize and Set the resource for developer-defined language
        /// </summary>
        public static void InitMenuLanguage()
        {
            Logger.Start();

            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out string menuLanguage);
            string dotNetMenuLanguage = TizenToDotnetLocale(menuLanguage);
            Logger.Err("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + dotNetMenuLanguage);

            // Initialize static instance.
            TextResources.TextResources.Resources.Culture = new CultureInfo(dotNetMenuLanguage);

            Logger.End();
        }

        /// <summary>
        ///  Convert from SystemSettingsKey.MenuLanguage to dotnet locale string.
        /// </summary>
        public static string TizenToDotnetLocale(string locale)
        {
            Logger.Err("menu language : " + locale);
            // Drops any encoding suffix from the first '.', e.g. "en_US.UTF-8" becomes "en_US". A
            // null locale throws here.
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            Logger.Err("locale before change : " + locale);

            // Remaps only the listed names; any other locale passes through to the underscore
            // replacement below.
            switch (locale)
            {
                case "az_AZ":
                    locale = "az";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ha_NG":
                    locale = "ha";
                    break;
                case "ks_IN":
                    locale = "ks";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
                case "pa_PK":
                case "pa_IN":
                    locale = "pa";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    // Both Uzbek forms map to a name that already uses hyphens, so the Replace
                    // below leaves it unchanged.
                    locale = "uz-Cyrl-UZ";
                    break;
                case "ckb_I":
                    // Short forms are first widened here and then hyphenated, e.g. "ckb_I" gives
                    // "ckb_IQ" and then "ckb-IQ".
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "mai_I":
                    locale = "mai_IN";
                    break;
                case "mni_I":
                    locale = "mni_IN";
                    break;
                case "sat_I":
                    locale = "sat_IN";
                    break;
            }
            // Turns the Tizen separator into the .NET one, e.g. "fr_FR" gives "fr-FR".
            locale = locale.Replace('_', '-');

            Logger.Err("locale after change : " + locale);

            return locale;
        }
    }
}
