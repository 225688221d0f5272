/*
 * Static helpers for the settings components that answer questions about the current TV state and
 * launch the settings menu. They read device state from several places: the registered TV timers,
 * system config values through FSConfigAdapter, a vconf key, the focused CoBA entity, and the TV
 * service's current input source. Most query methods catch their own exceptions and fall back to a
 * neutral answer such as null, false or UnknownSource. Exceptions are `IsQuickSetting` and
 * `QuickSettingShowState`, which do not. An extension at the end unwraps a WeakReference into a
 * plain nullable reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Newtonsoft.Json.Linq;
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Focus;
using Tizen.TV.Service.CoBA.Core.Interface;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using DB = Tizen.TV.Service.CoBA.Common.DB;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    // Inside this namespace Source names the component namespace Tizen.Tv.App.CoBA.Components.Source.
    using Source = Tizen.TV.Broadcast.TVService.Types.Source;
    public sealed partial class CompSettingCommon
    {
        public static readonly string PROCESS_NAME = "com.quavilor.tv.home.sidebar";

        /// <summary>
        /// Sentinel returned by CurrentSource when the TV service is terminated or the query
        /// throws; the unchecked cast lets -1 be stored in the enum.
        /// </summary>
        private const Source UnknownSource = unchecked((Source)(-1));
        /// <summary>
        /// Profile passed to CreateSourceControl when asking for the current source.
        /// </summary>
        private const Profile DefaultProfile = (Profile)1;

        /// <summary>
        /// Chooses the launch parameter key in LaunchSettingApp: Below sends the value as "type",
        /// and any other value sends it as "menuitem".
        /// </summary>
        public enum RelocateType
        {
            Below,
            None
        };

        /// <summary>
        /// Returns the first registered timer whose Id equals iTimerId, or null when the list is
        /// null or empty, nothing matches, or the lookup throws (the exception is only logged).
        /// </summary>
        internal static TVTimer GetRegisteredTimer(int iTimerId)
        {
            FSLogger.InfoC();
            TVTimer regTimers = null;
            try
            {
                List<TVTimer> timers = TVTimerControl.GetRegisteredTimers();
                if (timers == null || timers.Count <= 0)
                {
                    FSLogger.DebugC("GetRegisteredTimers is empty");
                    return regTimers;
                }
                foreach (TVTimer timer in timers)
                {
                    if (timer.Id == iTimerId)
                    {
                        FSLogger.DebugC("GetRegisteredTimers matched item: %d1 ", timer.Id);
                        return timer;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception encountered  %s1.", s1: e.Message);
            }

            return regTimers;
        }

        /// <summary>
        /// Because GetRegisteredTimer turns exceptions into null, a failed lookup reads here as
        /// "not registered".
        /// </summary>
        internal static bool IsTimerRegistered(int iTimerId)
        {
            FSLogger.InfoC();
            if (GetRegisteredTimer(iTimerId) == null)
            {
                FSLogger.InfoC("Timer not registered");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The returned name is sent by LaunchSettingApp as the __K_RELOCATE_BELOW parameter.
        /// </summary>
        public static string GetProcessName()
        {
            if (FSSystemProperty.IsEdenProfile)
            {
                return "com.quavilor.tv.csfs";
            }
            return DB.PACKAGE_NAME;
        }

        /// <summary>
        /// True only when the LoadingPopup_on config value is nonzero and this process's package
        /// name equals PROCESS_NAME.
        /// </summary>
        public static bool IsCSFSOnScreen()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LoadingPopup_on, out int csfsState);
            return csfsState != 0 && DB.PACKAGE_NAME == CompSettingCommon.PROCESS_NAME;
        }

        /// <summary>
        /// A nonzero return from Vconf.GetInt means the read failed, so the method answers false.
        /// Otherwise it is true only for state 1 in a process other than PROCESS_NAME, the opposite
        /// package condition to IsCSFSOnScreen.
        /// </summary>
        public static bool IsVirtualRemoteOn()
        {
            int state;
            if (Tizen.TV.System.Vconf.GetInt("memory/function-osd/number_pad_show", out state) != 0)
            {
                return false;
            }
            FSLogger.DebugC("state: %d1, DB.PACKAGE_NAME: %s1", state, s1: DB.PACKAGE_NAME);
            return 1 == state && DB.PACKAGE_NAME != CompSettingCommon.PROCESS_NAME;
        }

        /// <summary>
        /// Answers false straight away unless the CSFS popup or the virtual remote is showing, then
        /// judges by the focused entity's ID.
        /// </summary>
        public static bool QuickSettingShowState()
        {
            if (!CompSettingCommon.IsCSFSOnScreen() && !CompSettingCommon.IsVirtualRemoteOn())
            {
                return false;
            }
            string focusedId = Tizen.TV.Service.CoBA.Core.Component.FocusedEntity()?.ID;
            FSLogger.DebugC("focused ID: %s1", s1: focusedId);
            if (IsCSFSOnScreen())
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LoadingPopup_csfs_focused_view, out string csfsFocusedView);
                // In the "full" focused view with nothing focused, quick settings count as not
                // shown.
                if (csfsFocusedView.Equals("full") && string.IsNullOrEmpty(focusedId)) return false;
            }
            // A null focusedId makes both comparisons null, and null == false is false, so a
            // missing ID falls through to true. For example "s/setting/picture" contains
            // "s/setting" and also gives true. Only an ID containing neither substring gives
            // false.
            if (focusedId?.Contains("s/setting") == false && focusedId?.Contains("s/hotel.setting") == false) return false;

            return true;
        }

        /// <summary>
        /// Returns UnknownSource without opening a source control when the service reports itself
        /// terminated, and also when any call throws.
        /// </summary>
        public static Source CurrentSource()
        {
            try
            {
                using (new CheckDeadlock("Check Current Source"))
                {
                    Source currentSource = UnknownSource;

                    IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                    bool busy = false;
                    serviceUtility.IsTvsTerminated(ref busy);
                    if (busy)
                    {
                        return currentSource;
                    }

                    // The source control is disposed as soon as the current source has been read.
                    using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(DefaultProfile, 0))
                    {
                        sourceControl.GetCurrentSourceInfo(ref currentSource);
                    }
                    FSLogger.InfoC("currentSource: %s1", s1: FSLogger.GetEnumName(currentSource));

                    return currentSource;
                }
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }
            return UnknownSource;
        }

        /// <summary>
        /// Quick setting is unavailable when the control center is "ON" or the multiscreen JSON has
        /// "mode" set to "on". An empty multiscreen string means available.
        /// </summary>
        public static bool IsQuickSetting()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SysRecent_common_controlcenter, out string controlcenter);
            if (controlcenter == "ON")
            {
                return false;
            }
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Sysvol_common_multiscreen, out string multiscreen);
            if (string.IsNullOrEmpty(multiscreen))
            {
                return true;
            }
            FSLogger.DebugC("multiscreenInfo: %s1", s1: multiscreen);
            // Parse is not wrapped in a try block, so a string that is not a JSON object throws
            // out of this method.
            var jsonObject = JObject.Parse(multiscreen);
            if (jsonObject["mode"] is not null && jsonObject["mode"].ToString() == "on")
            {
                FSLogger.InfoC("multiscreen type is on");
                return false;
            }
            return true;
        }

        public static void ShowDisableMessage()
        {
            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceMessage.Text(ResourceMessage.TextType.unableToUseMulti)));
        }

        /// <summary>
        /// Cache for FlagEnergyRegulation; it stays null until the feature value has been read
        /// once.
        /// </summary>
        private static bool? isEnergyRegulation = null;

        /// <summary>
        /// The feature value is read on the first get and then reused. If the read throws, the
        /// cache stays null, this get returns false, and the next get tries again.
        /// </summary>
        public static bool FlagEnergyRegulation
        {
            get
            {
                try
                {
                    if (isEnergyRegulation == null)
                    {
                        isEnergyRegulation = system_info.GetCustomBoolean("com.quavilor/featureconf/setting.eu_energy_regulation");
                        FSLogger.DebugC("EnergyRegulation? : %s1", s1: isEnergyRegulation == true ? "T" : "F");
                    }
                    return isEnergyRegulation.Value;
                }
                catch (Exception exception)
                {
                    FSLogger.Exception(exception);
                }
                return false;
            }
        }

        /// <summary>
        /// The config integer is cast to the enum without a range check, so an unlisted value is
        /// passed through unchanged.
        /// </summary>
        internal static SystemInfoRegionE GetSystemRegion()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AD_Region_KIND, out int region);
            SystemInfoRegionE systemInfoRegion = (SystemInfoRegionE)region;
            FSLogger.DebugC("KEY_REGION_KIND: %d1 /systemInfoRegion: %s1", region, s1: FSLogger.GetEnumName(systemInfoRegion));
            return systemInfoRegion;
        }

        /// <summary>
        /// Returns true only for the eight regions listed first. The regions listed after them
        /// share the default branch, so they, like any other value, give false.
        /// </summary>
        internal static bool FlagIsdbRegion(SystemInfoRegionE systemInfoRegion)
        {
            switch (systemInfoRegion)
            {
                case SystemInfoRegionE.SystemInfoRegionEu:
                case SystemInfoRegionE.SystemInfoRegionJapan:
                case SystemInfoRegionE.SystemInfoRegionPeru:
                case SystemInfoRegionE.SystemInfoRegionChile:
                case SystemInfoRegionE.SystemInfoRegionUruguay:
                case SystemInfoRegionE.SystemInfoRegionBrazil:
                case SystemInfoRegionE.SystemInfoRegionArgentina:
                case SystemInfoRegionE.SystemInfoRegionPanama:
                    return true;
                case SystemInfoRegionE.SystemInfoRegionNa:
                case SystemInfoRegionE.SystemInfoRegionIndia:
                case SystemInfoRegionE.SystemInfoRegionMexico:
                case SystemInfoRegionE.SystemInfoRegionIndonesia:
                case SystemInfoRegionE.SystemInfoRegionAsia:
                case SystemInfoRegionE.SystemInfoRegionAdria:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the region the same way as GetSystemRegion and is true only for Na, Mexico and NK.
        /// </summary>
        internal static bool FlagATSC()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AD_Region_KIND, out int region);
            SystemInfoRegionE systemInfoRegion = (SystemInfoRegionE)region;
            FSLogger.DebugC("KEY_REGION_KIND: %d1 /systemInfoRegion: %s1", region, s1: FSLogger.GetEnumName(systemInfoRegion));

            if (systemInfoRegion == SystemInfoRegionE.SystemInfoRegionNa
                || systemInfoRegion == SystemInfoRegionE.SystemInfoRegionMexico
                || systemInfoRegion == SystemInfoRegionE.SystemInfoRegionNK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the launch parameters: the value goes under the key RelocateType selects,
        /// together with this process's name as the relocate target and the force-boost flag.
        /// </summary>
        public static void LaunchSettingApp(string value, RelocateType relocateType)
        {
            var param = new Dictionary<string, string>();
            if (relocateType == RelocateType.Below)
            {
                param.Add("type", value);
            }
            else
            {
                param.Add("menuitem", value);
            }
            param.Add("__K_RELOCATE_BELOW", GetProcessName());
            param.Add("__K_EX_FORCE_BOOST", "enable");
            AppLauncher.LaunchApp("org.tizen.menu", param, false);
        }
    }

    /// <summary>
    /// Extension helpers shared by this namespace.
    /// </summary>
    internal static class Ext
    {
        /// <summary>
        /// Returns the referenced object, or null once it has been collected; the class constraint
        /// is what lets null be returned for T.
        /// </summary>
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            if (reference.TryGetTarget(out var target))
            {
                return target;
            }

            return null;
        }
    }
}
