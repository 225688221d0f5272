/*
 * Answers yes/no questions about the TV's settings and product by reading vconf keys, system
 * settings and system_info features on each call. IsLanguageChange also stores the language it
 * saw, and SetStates publishes a JSON state string. IsSupportDefaultColorMode combines several
 * checks here with TVProductCheck and MbrCheck. Its answer depends on MbrCheck state that
 * CheckMbrMode and CheckCecHasActiveSource refreshed beforehand.
 */
using Tizen.TV.System.Hdmicec;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using Tizen.TV.System.Mbr;
using LitJson;
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal class EnviromentCheck
    {
        /// <summary>
        /// Compares the current menu language with the one stored in preferences and stores the new
        /// value when they differ. Only the first call after a change returns true, and a second
        /// call returns false. With no stored key the comparison is against an empty string, so on
        /// a fresh device any non-empty language counts as a change.
        /// </summary>
        public static bool IsLanguageChange()
        {
            var currLanguage = GetLanguage();
            var preLanguage = "";

            if (PreferenceLoc.Contains("setting.current_language"))
            {
                preLanguage = PreferenceLoc.GetString("setting.current_language");
            }

            if (currLanguage == preLanguage)
            {
                return false;
            }
            CommLogger.Error("pre language: " + preLanguage + ", current language " + currLanguage);
            PreferenceLoc.Set("setting.current_language", currLanguage);
            return true;
        }

        /// <summary>
        /// Mouse support is assumed for every product except IWB and LFD ones, and either flag
        /// turns it off.
        /// </summary>
        public static bool IsSupportMouse()
        {
            if (!TVProductCheck.IsSupportIWB() && !TVProductCheck.IsSupportLFDProduct())
                return true;

            CommLogger.Error("Not IWB or LFD!");
            return false;
        }

        public static string GetLanguage()
        {
            return Vconf.GetString("db/menu_widget/language");
        }

        /// <summary>
        /// Any non-zero use_mode counts as retail, not one specific mode value.
        /// </summary>
        public static bool IsRetailMode()
        {
            Vconf.GetInt("db/menu/support/use_mode", out int mode);
            return mode != 0;
        }

        public static bool IsLandScapeMode()
        {
            // Only rotation_state 1 or 3 counts as landscape, and every other value is treated as
            // portrait.
            Vconf.GetInt("db/sysman/rotation_state", out int r);
            CommLogger.Error(string.Format("---------<<Rotation = ${0}>>---------",r));
            if (r == 1 || r == 3)
            {
                CommLogger.Error("LandScape Mode!!");
                return true;
            }
            CommLogger.Error("Potraite Mode!!");
            return false;
        }

        public static bool IsEnlargeMode()
        {
            // A failed read is only logged, and the method still returns the comparison of
            // whatever value the call produced against 1.
            var ret = Vconf.GetInt("db/menu/system/accessibility/focuszoom", out int value);
            if (ret != 0)
            {
                CommLogger.Debug("[VCONF] vconf get db/menu/system/accessibility/focuszoom failed.[VCONF]");
            }
            return value == 1;
        }

        public static bool IsHighContrastMode()
        {
            var ret = Vconf.GetInt("db/menu/system/accessibility/highcontrast", out int value);
            if (ret != 0)
            {
                CommLogger.Debug("[VCONF] db/menu/system/accessibility/highcontrast failed.[VCONF]");
            }
            return value == 1;
        }

        public static bool GetDisAgreement()
        {
            Vconf.GetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", out int flags);
            return flags == 1;
        }

        //AccessibilityInfo
        public static bool IsTtsOn()
        {
           SystemSettings.GetValueBool(SystemSettingsKey.UiAccessibilityScreenReaderState, out var isTtsEnabled);
            return isTtsEnabled;
        }

        /// <summary>
        /// Rejects the call if any argument is null. Otherwise it builds a one-object JSON string
        /// from the three values and starts an asynchronous vconf write. The task is not awaited,
        /// so true means the write was issued, not that it completed.
        /// </summary>
        public static bool SetStates(string name, string state, string type)
        {
            if (name == null || state == null || type == null)
            {
                CommLogger.Error("Null value, Please check parameter!");
                return false;
            }
            var value = "{\"name\":\"" + name + "\", \"state\":\"" + state + "\", \"type\":\"" + type + "\"}";
            CommLogger.Error("value: " + value);
            Vconf.SetStringAsync("db/function-osd/virtualremote_states", value);
            return true;
        }

        /// <summary>
        /// A DTV type of 1 is enough on its own; otherwise the country id must be 23 or 37.
        /// Example: DTV type 0 with country 37 gives true, and with country 34 gives false.
        /// </summary>
        public static bool IsEuropeanModel()
        {
            if (GetDtvType() == 1)
            {
                return true;
            }
            var countryId = GetCountryId();
            if (countryId == 23 || countryId == 37)
            {
                return true;
            }
            return false;
        }

        public static int GetDtvType()
        {
            var dtvType = system_info.GetInt(SystemInfoKeye.VcfmSupportDtvType);
            CommLogger.Debug(string.Format("Dtv type : {0}", dtvType));
            return dtvType;
        }

        /// <summary>
        /// Returns the raw guide_show value rather than a bool. IsSupportDefaultColorMode treats
        /// any non-zero value as the guide being shown.
        /// </summary>
        public static int GetEPGState()
        {
            int isEPGUp;
            var ret = Vconf.GetInt("memory/epg/guide_show", out isEPGUp);
            if (ret != 0)
            {
                CommLogger.Debug("[VCONF] get EPG state failed [VCONF]");
            }

            return isEPGUp;
        }

        public static bool IsBrazil()
        {
            var countryId = GetCountryId();
            if (countryId == 34)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works as an ordered gate. The test flag forces true. Then separated color keys, no
        /// combined color key, a running app, an MBR BD/HTS source or a visible guide each force
        /// false, and only after that does the European model check decide. Example: sc_type 10,
        /// nothing running, no MBR source, guide_show 0 and DTV type 1 gives true. The same with
        /// sc_type 8 stops at the first check with false.
        /// </summary>
        public static bool IsSupportDefaultColorMode()
        {
            if (ResourceDef.TestDefaultColorKey)
            {
                return true;
            }

            if (TVProductCheck.HasSeparatedColorKey())
            {
                return false;
            }

            if (!TVProductCheck.HasCombinedColorKey())
            {
                return false;
            }

            if (CheckApi.isAppRunning)
            {
                return false;
            }

            // Reads cached MbrCheck state, so it reflects the current source only if the MbrCheck
            // refresh methods have run.
            if (MbrCheck.IsMbrBDHts())
            {
                return false;
            }

            if (GetEPGState() != 0)
            {
                return false;

            }

            return IsEuropeanModel();
        }

        public static int GetCountryId()
        {
            Vconf.GetInt("db/system/country", out int countryId);
            CommLogger.Debug(string.Format("country id {0}", countryId));
            return countryId;
        }

        public static bool IsSupportTTX()
        {
            var isTTXSupport = false;

            // Freestyle and smart monitor products return false without querying the ttx feature
            // key.
            if (TVProductCheck.IsFreestyle() || TVProductCheck.IsSmartMonitor())
            {
                return isTTXSupport;
            }

            isTTXSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.ttx_support");
            CommLogger.Error(string.Format("Support ttx: {0}", isTTXSupport));
            return isTTXSupport;
        }

        public static bool IsSupportMvHdmiSub()
        {
            var support = system_info.GetCustomBoolean("com.quavilor/featureconf/multiview.tv_hdmi_seperation_support");
            CommLogger.Error(string.Format("Support ttx: {0}", support));
            return support;
        }

    }
}
