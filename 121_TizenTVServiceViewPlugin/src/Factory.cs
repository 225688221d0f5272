/*
 * Decides which view plugins to register with a ViewPluginVersionManager, then loads the
 * assemblies they depend on from the shared resource folder. GetViewPlugin first calls
 * UpdateUGSupportType, which sets the supportType field from the business-TV flag, the country
 * code and the platform type. If the result is UNSUPPORT, it returns true without registering
 * plugins or loading assemblies. Otherwise it reads the InfoLink version string, registers five
 * plugins unless the build is year 2022 below version 1010, and then loads the dependencies.
 * IsBizTV caches its system-info lookup in two fields so that the query runs once per Factory
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Tizen.Applications;
using Tizen.TV.Service.Plugin;
using Tizen.TV.System;
using FLog = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.ViewPlugin
{
    public class Factory : IViewPluginFactory
    {
        /// <summary>
        /// The implicit values continue from UNKNOWN = 0: UMD_SUPPORT is 1, CW_SUPPORT 2, UNSUPPORT
        /// 3 and MAX 4.
        /// </summary>
        public enum UG_SUPPORT_TYPE {
            NONE = -1,
            UNKNOWN = 0,

            UMD_SUPPORT,
            CW_SUPPORT,

            UNSUPPORT,
            MAX,
        };

        /// <summary>
        /// Matched with List.Contains, so a code must equal an entry exactly, case included. A
        /// country in neither list counts as unsupported.
        /// </summary>
        readonly List<string> UMDSupportCountries = new List<string>{"US", "KR", "IN", "FR", "DE", "GB", "IT", "ES", "XO", "XR", "XF"};
        readonly List<string> CWSupportCountries = new List<string>{"AU", "CH", "AT"};
        /// <summary>
        /// Stays NONE until UpdateUGSupportType runs, and each call overwrites it.
        /// </summary>
        UG_SUPPORT_TYPE supportType = UG_SUPPORT_TYPE.NONE;

        #region Dependency dll loader
        private global::System.AppDomain currentDomain = null;
        private bool flagLoadResource = false;
        /// <summary>
        /// isBizTVCalled marks that isBizTV already holds the looked-up value.
        /// </summary>
        private bool isBizTVCalled = false;
        private bool isBizTV = false;

        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            FLog.Error("[CBHome] Add ViewPlugin");

            UpdateUGSupportType();
            // UNKNOWN, which is set for an empty country code, is not UNSUPPORT, so that case
            // still goes on to register plugins.
            if (supportType == UG_SUPPORT_TYPE.UNSUPPORT)
            {
                FLog.Error("[CBHome] NOT SUPPORT UG, Pass cvm.Add!!");
                return true;
            }

            string info = Vconf.GetString("db/comss/infolinkversion");

            FLog.Error("[CBHome] InfoLink = %s1", info);

            // The template is 19 characters long. A string of any other length registers no
            // plugins, but the method still loads dependencies and returns true.
            if (string.IsNullOrEmpty(info) == false && info.Length == ("T-INFOLINK20XX-10XX").Length)
            {
                FLog.Info("[CBHome] InfoLink.Length = %d1", info.Length);
                // "T-INFOLINK" fills indexes 0 to 9, so the year is at 10 to 13, a dash at 14, and
                // the version at 15 to 18. For example, "T-INFOLINK2023-1000" gives year 2023 and
                // version 1000.
                string strYear = info.Substring(10, 4);
                string strVer = info.Substring(15, 4);
                FLog.Info("[CBHome] strYear = %s1,strVer = %s2", strYear,strVer);

                int year = int.Parse(strYear, CultureInfo.InvariantCulture);
                int ver = int.Parse(strVer, CultureInfo.InvariantCulture);
                // Any year other than 2022 registers everything. For 2022, "T-INFOLINK2022-1010"
                // passes the next test, while "T-INFOLINK2022-1005" falls to the error branch.
                if (year != 2022)
                {
                    AddViewPlugin(ref vvm, VPCBSearchShortcut.CLASS_ID, VPCBSearchShortcut.DOXYGEN, 10, VPCBSearchShortcut.Alloc);
                    AddViewPlugin(ref vvm, VPCBContinueWatching.CLASS_ID, VPCBContinueWatching.DOXYGEN, 10,  VPCBContinueWatching.Alloc);
                    AddViewPlugin(ref vvm, VPCBOptions.CLASS_ID, VPCBOptions.DOXYGEN, 10, VPCBOptions.Alloc);
                    AddViewPlugin(ref vvm, VPContentVideoView.CLASS_ID, VPContentVideoView.DOXYGEN, 10, VPContentVideoView.Alloc);
                    AddViewPlugin(ref vvm, VPCBLiveContentView.CLASS_ID, VPCBLiveContentView.DOXYGEN, 10, VPCBLiveContentView.Alloc);
                }
                else if (year == 2022 && ver >= 1010)
                {
                    AddViewPlugin(ref vvm, VPCBSearchShortcut.CLASS_ID, VPCBSearchShortcut.DOXYGEN, 10, VPCBSearchShortcut.Alloc);
                    AddViewPlugin(ref vvm, VPCBContinueWatching.CLASS_ID, VPCBContinueWatching.DOXYGEN, 10,  VPCBContinueWatching.Alloc);
                    AddViewPlugin(ref vvm, VPCBOptions.CLASS_ID, VPCBOptions.DOXYGEN, 10, VPCBOptions.Alloc);
                    AddViewPlugin(ref vvm, VPContentVideoView.CLASS_ID, VPContentVideoView.DOXYGEN, 10, VPContentVideoView.Alloc);
                    AddViewPlugin(ref vvm, VPCBLiveContentView.CLASS_ID, VPCBLiveContentView.DOXYGEN, 10, VPCBLiveContentView.Alloc);
                }
                else
                {
                    // Returning false here skips LoadDependencies, so no plugins and no assemblies
                    // are added.
                    FLog.Error("[CBHome] Info Link error");
                    return false;
                }
            }

            FLog.Info("[CBHome] ViewPlugin LoadDependencies START - path: " + HomeServiceApplications.SharedResource);
            LoadDependencies();
            FLog.Info("[CBHome] ViewPlugin LoadDependencies END");
            return true;
        }

        private void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            FLog.Error("[CBHome] Add %s1", classID);
            // A failed Add is only logged, so the remaining plugins are still attempted.
            if (!vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
            {
                FLog.Error("[CBHome] Add %s1 failed", classID);
            }
        }

        private void LoadDependencies()
        {
            FLog.Error("[CBHome] ViewPlugin load dll");

            try
            {
                currentDomain = AppDomain.CurrentDomain;
				
				// The paths are built by plain concatenation, so SharedResource must end with a
				// path separator.
				global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath( HomeServiceApplications.SharedResource + "ContentsBrowser.Common.dll");
				//'ErrorTextGetter' initialize with HomeServiceApplications.SharedResource path, So CBText must loader befor iinitialize
				global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath( HomeServiceApplications.SharedResource + "CBTextResources.dll");
				// An exception from any load stops the loads after it, and the catch below only
				// logs it.
				global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath( HomeServiceApplications.SharedResource + "Tizen.TV.Service.Flux.SAF.22Y.CB.dll");
				global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath( HomeServiceApplications.SharedResource + "Tizen.TV.Service.SAFSdk.dll");
                FLog.Error("[CBHome] ViewPlugin load dll END");
            }
            catch (Exception e)
            {
                FLog.Error("[CBHome] Exception: %s1", e.Message);
            }

        }

        /// <summary>
        /// A null pCountry makes the method read the stored country code from vconf. A non-null
        /// value, even an empty one, is used as given.
        /// </summary>
        public void UpdateUGSupportType(string pCountry = null)
        {
            FLog.Info("[CBHome] pCountry = %s1", pCountry);
            string country = "";
            if (IsBizTV())
            {
                supportType = UG_SUPPORT_TYPE.UNSUPPORT;
                return;
            }

            if (pCountry == null)
            {
                country = Vconf.GetString("db/comss/countrycode");
            }
            else
            {
                country = pCountry;
            }

            FLog.Info("[CBHome] countrycode = %s1", country);
            // With no country, a CHI_DTV platform (compared case-insensitively) is unsupported.
            // Any other platform is marked UNKNOWN.
            if (string.IsNullOrEmpty(country))
            {
                string platformType = Config.system_info.GetString(Config.SystemInfoKeye.PLATFORM_TYPE);
                if (string.IsNullOrEmpty(platformType) == false && platformType.Equals("CHI_DTV", StringComparison.OrdinalIgnoreCase))
                {
                    supportType = UG_SUPPORT_TYPE.UNSUPPORT;
                    FLog.Info("[CBHome] CHI_DTV, unsupported!");
                    return;
                }
                else
                {
                    supportType = UG_SUPPORT_TYPE.UNKNOWN;
                }
            }
            else if (UMDSupportCountries.Contains(country))
            {
                supportType = UG_SUPPORT_TYPE.UMD_SUPPORT;
            }
            else if (CWSupportCountries.Contains(country))
            {
                supportType = UG_SUPPORT_TYPE.CW_SUPPORT;
            }
            else
            {
                supportType = UG_SUPPORT_TYPE.UNSUPPORT;
            }
        }

        bool IsBizTV()
        {
            if (!isBizTVCalled)
            {
                // The result is stored and the flag set in that order, so later calls return the
                // cached value without a second query.
                isBizTV = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/biz_tv");
                isBizTVCalled = true;
            }

            return isBizTV;
        }
        #endregion Dependency dll loader

    }
}
