/*
 * Decides at load time whether the content-browser popups are offered. If they are, it maps each
 * popup's command string to its WidgetInfo and registers those commands with the ServiceManager so
 * that OnCommand receives them. Load first sets supportType through UpdateUGSupportType and stops
 * on UNSUPPORT. It then checks the infolink version read from Vconf before filling widgetInfoDic,
 * loads a shared assembly and calls Init. OnCommand later looks each command up in that same
 * dictionary and passes the values and reply callback to the matching OnShow delegate, and the
 * finalizer unregisters each stored entry and empties the dictionary.
 */
using Config = Tizen.TV.System.Config;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

/// <summary>
/// Define the WidgetInformation's Delegate Method declaration.
/// </summary>
namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    /// <summary>
    /// Signature for a popup's show handler: it receives the command's key/value pairs and the
    /// callback used to reply to the caller.
    /// </summary>
    public delegate void DelegateShow(Dictionary<string, string> dic, ServiceManager.ReplyCallback replyCallback);
    public delegate void DelegateHide();
}

/// <summary>
/// Define the List History Type
/// </summary>
namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    public enum ListHType
    {
        eListHNone = 0,     ///< Special about Ignore HIstory

        eListHContinueWathing,     ///< List history of continue watching for home app
        eListHPrefer,              ///< List history of prefer for home app

        /// <summary>
        /// Follows the last real entry; with eListHNone at 0 its value is 3.
        /// </summary>
        eLinearMax
    };
}

/// <summary>
/// Define the WidgetImpl Class
/// </summary>
namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    /// <summary>
    /// Implementation of ContentsBrowserWidget.
    /// Manage Popups for ContentsBrowser.
    /// </summary>
    public class ContentsBrowserWidget : Singleton<ContentsBrowserWidget>, IHandleService
    {
        #region Private Variable

        //true: the biz TV feature value has already been read
        private bool isBizTVCalled = false;
        private bool isBizTV = false;
        /// <summary>
        /// Keyed by each popup's Command string; Load fills it, Init registers its entries,
        /// OnCommand dispatches through it and the finalizer clears it.
        /// </summary>
        private Dictionary<string, WidgetInfo> widgetInfoDic = new Dictionary<string, WidgetInfo>();

        #endregion

        #region UMD and CW

        public enum UG_SUPPORT_TYPE
        {
            NONE = -1,
            UNKNOWN = 0,
            UMD_SUPPORT = 1,
            CW_SUPPORT = 2,
            UNSUPPORT = 3,

            MAX
        }
        /// <summary>
        /// Matched with List.Contains, so codes compare exactly and case-sensitively; a country in
        /// neither list ends up UNSUPPORT.
        /// </summary>
        readonly List<string> UMDSupportCountries = new List<string>()
        {
            "US", "KR", "IN", "FR", "DE", "GB", "IT", "ES", "XO", "XR", "XF"
        };
        readonly List<string> CWSupportCountries = new List<string>()
        {
            "AU", "CH", "AT"
        };
        /// <summary>
        /// Stays NONE until UpdateUGSupportType runs; Load only reads it after calling that method.
        /// </summary>
        private UG_SUPPORT_TYPE supportType = UG_SUPPORT_TYPE.NONE;

        #endregion

        public ContentsBrowserWidget()
        {
            FSLogger.InfoC("[CBHome]");
        }

        ~ContentsBrowserWidget()
        {
            FSLogger.InfoC("[CBHome]");
            // Each entry is unregistered by its CommondObject before the dictionary is cleared.
            foreach (WidgetInfo iter in widgetInfoDic.Values)
            {
                ServiceManager.GetInstance().UnregisterCommand(iter.CommondObject);
            }
            widgetInfoDic.Clear();
        }

        /// <summary>
        /// Load ContentsBrowserWidget
        /// </summary>
        public void Load()
        {
            //NOTE: Update UG Support Type 
            UpdateUGSupportType();

            // UNKNOWN, UMD_SUPPORT and CW_SUPPORT all go on; only UNSUPPORT stops loading before
            // anything is registered.
            if (supportType == UG_SUPPORT_TYPE.UNSUPPORT)
            {
                FSLogger.ErrorC("[CBHome] NOT SUPPORT UG, Pass cvm.Add!!");
                return;
            }

            string infolinkVersion = Vconf.GetString("db/comss/infolinkversion");
            FSLogger.ErrorC("[CBHome] InfoLink = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, infolinkVersion);
            // The string must have exactly the 19 characters of the pattern. If it is missing or
            // has another length, no popup is registered, yet the assembly load and Init below
            // still run, and Init then registers nothing.
            if (!string.IsNullOrEmpty(infolinkVersion) && infolinkVersion.Length == "T-INFOLINK20XX-10XX".Length)
            {
                FSLogger.InfoC("[CBHome] InfoLink.Length = %d1", infolinkVersion.Length);
                //NOTE: T-INFOLINK'YYYY'-10XY / Y is version
                string infolinkYear = infolinkVersion.Substring(10, 4);
                // Offsets follow the pattern: Substring(10, 4) takes characters 10 to 13, the
                // year, and Substring(15, 4) skips the dash at 14. For example,
                // T-INFOLINK2022-1010 yields 2022 and 1010.
                string infolinkVer = infolinkVersion.Substring(15, 4);
                FSLogger.InfoC("[CBHome] strYear = %s1, strVer = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, infolinkYear, infolinkVer);
                //NOTE: parse infolink version
                int yearNumber = int.Parse(infolinkYear, CultureInfo.InvariantCulture);
                // Both slices must be digits for int.Parse to succeed.
                int ver = int.Parse(infolinkVer, CultureInfo.InvariantCulture);

                // Any year other than 2022 registers all three popups; within 2022 only ver 1010
                // or above does, so 2022 with 1005 returns without loading dependencies or calling
                // Init. Dictionary.Add rejects a key already present, so these registrations rely
                // on Load running once and each popup having a distinct Command.
                if (yearNumber != 2022)
                {
                    //NOTE: register popups IF year != 2022
                    widgetInfoDic.Add(PinPopupInfo.GetInstance().Command, PinPopupInfo.GetInstance());
                    widgetInfoDic.Add(CWPopupInfo.GetInstance().Command, CWPopupInfo.GetInstance());
                    widgetInfoDic.Add(PreferPopupInfo.GetInstance().Command, PreferPopupInfo.GetInstance());
                }
                else if (yearNumber == 2022
                    && ver >= 1010)
                {
                    //NOTE: register popups IF year == 2022 & ver >= 1010
                    widgetInfoDic.Add(PinPopupInfo.GetInstance().Command, PinPopupInfo.GetInstance());
                    widgetInfoDic.Add(CWPopupInfo.GetInstance().Command, CWPopupInfo.GetInstance());
                    widgetInfoDic.Add(PreferPopupInfo.GetInstance().Command, PreferPopupInfo.GetInstance());
                }
                else
                {
                    //NOTE: Unmount popup
                    FSLogger.ErrorC("[CBHome] Info Link error");
                    return;
                }
            }

            LoadDependencies();

            Init();
        }

        /// <summary>
        /// Initialize ContentsBrowserWidget.Registers Load Command.
        /// </summary>
        public void Init()
        {
            FSLogger.InfoC("[CBHome] Init");

            foreach (WidgetInfo iter in widgetInfoDic.Values)
            {
                // Each popup registers under its own Command with this instance as handler, which
                // is how OnCommand is reached.
                ServiceManager.GetInstance().RegisterCommand(iter.Command, iter.Doxygen, this);
            }
        }

        /// <summary>
        /// Load ContentsBrowserWidget Dependencies
        /// </summary>
        private void LoadDependencies()
        {
            FSLogger.ErrorC("[CBHome] LoadDependencies dll");
            string resapp_dll_path = "/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/ContentsBrowser.Common.dll";
            try
            {
                // A failed load is only logged; Load still goes on to Init.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(resapp_dll_path);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] Exception: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e.Message);
            }
        }
        /// <summary>
        /// Handle the command from the executor.
        /// </summary>
        /// <param name="command">Process the actions corresponding to the command passed to the service.</param>
        /// <param name="values">A list containing the values ​​to be transferred by the command.</param>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.InfoC("[CBHome] ########## command : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, command);
            foreach (KeyValuePair<string, string> iter in values)
            {
                FSLogger.DebugC("[CBHome] ########## key = %s1, value = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, iter.Key, iter.Value);
            }

            // Commands with no entry, such as ones skipped by the version check, are ignored
            // without calling the reply callback.
            if (widgetInfoDic.ContainsKey(command))
            {
                widgetInfoDic[command].OnShow(values, callback);
            }
        }

        /// <summary>
        /// Sets supportType in priority order: biz TV first, then the country, either given or read
        /// from Vconf. Example: pCountry "AU" gives CW_SUPPORT, "KR" gives UMD_SUPPORT and "JP"
        /// gives UNSUPPORT.
        /// </summary>
        public void UpdateUGSupportType(string pCountry = null)
        {
            FSLogger.InfoC("[CBHome] pCountry = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, pCountry);
            string country = "";
            if (IsBizTV())
            {
                supportType = UG_SUPPORT_TYPE.UNSUPPORT;
                return;
            }
            if (pCountry == null)
            {
                country = Vconf.GetString(CommonDefines.VCONF_DB_COMSS_COUNTRYCODE);
            }
            else
            {
                country = pCountry;
            }

            FSLogger.InfoC("[CBHome] countrycode = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, country);

            // With an empty or missing country, the result is UNSUPPORT when the customer setting
            // equals CHI_DTV ignoring case, otherwise UNKNOWN, which Load treats as supported.
            if (string.IsNullOrEmpty(country))
            {
                string modelCode = Config.system_info.GetString
                                    (Config.SystemInfoKeye.SysinfoKeyCUstomerVd);
                if (!string.IsNullOrEmpty(modelCode)
                    && modelCode.Equals("CHI_DTV", StringComparison.OrdinalIgnoreCase))
                {
                    supportType = UG_SUPPORT_TYPE.UNSUPPORT;
                    FSLogger.InfoC("[CBHome] CHI_DTV, unsupported!");
                    return;
                }         
                supportType = UG_SUPPORT_TYPE.UNKNOWN;
                return;
            }

            // The UMD list is checked first, so a code in both lists would be UMD_SUPPORT.
            if (UMDSupportCountries.Contains(country))
            {
                supportType = UG_SUPPORT_TYPE.UMD_SUPPORT;
                return;
            }

            if (CWSupportCountries.Contains(country))
            {
                supportType = UG_SUPPORT_TYPE.CW_SUPPORT;
                return;
            }

            supportType = UG_SUPPORT_TYPE.UNSUPPORT;
        }

        private bool IsBizTV()
        {
            // The feature flag is read once and cached in isBizTV; isBizTVCalled marks that the
            // read happened.
            if (isBizTVCalled == false)
            {
                isBizTV = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/biz_tv");

                isBizTVCalled = true;
            }

            return isBizTV;
        }
    }
}
