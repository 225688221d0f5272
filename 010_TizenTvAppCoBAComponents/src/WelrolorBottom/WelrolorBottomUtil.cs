/*
 * Gathers the helpers PrinoRiaBottomItem uses for its LOCK button: choosing the settings menu id
 * from the configured country, asking the settings service whether that menu item is enabled,
 * reading the multiview state from configuration, and launching the settings app at a given menu
 * item.
 */
using System.Collections.Generic;

using Tizen.TV.Service.Settings;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.System;


using Tizen.Tv.App.CoBA.Components.DHCategory;

using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Core.Util;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.WelrolorBottom
{
    /// <summary>
    /// WelrolorBottomUtil
    /// </summary>
    public static class WelrolorBottomUtil
    {
        /// <summary>
        /// Passes the menu id to the settings app under the menuitem key, typically the id produced
        /// by GetChannelLockMenuItemId.
        /// </summary>
        public static void LaunchSettingApp(string menuId)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("menuitem", menuId);
            AppLauncher.LaunchApp("org.tizen.menu", param);
        }

        /// <summary>
        /// Get Channel Lock menu item id according to country
        /// </summary>
        /// <returns></returns>
        public static string GetChannelLockMenuItemId()
        {
            var menuId = "";
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SYSINFO_COUNTRY, out var country);
            var systemInfoCountry = (SystemInfoCountryE)country;
            FSLogger.DebugC("country: %d1, systemInfoCountry: %s1", d1: country, s1: FSLogger.GetEnumName(systemInfoCountry));

            // USA and Canada map to the ATSC rating lock and India to channel lock; every other
            // country value maps to the DVB rating lock.
            if (systemInfoCountry == SystemInfoCountryE.SYSTEM_INFO_COUNTRY_USA ||
                systemInfoCountry == SystemInfoCountryE.SYSTEM_INFO_COUNTRY_CANADA)
            {
                menuId = "program-rating-lock-atsc";
            }
            else if (systemInfoCountry == SystemInfoCountryE.SYSTEM_INFO_COUNTRY_INDIA)
            {
                menuId = "channel-lock";
            }
            else
            {
                menuId = "program-rating-lock-dvb";
            }

            return menuId;
        }

        //
        // Check item path facility is enable
        //
        public static bool CheckMenuItemEnable(string menuId, out bool enable)
        {
            enable = false;

            try
            {
                // A service that is not ready returns false with enable already false, so the
                // caller treats it the same as a disabled item.
                if (!Settings.FlagServiceReady())
                {
                    FSLogger.ErrorC("Settings is not ready...!");
                    return false;
                }

                // The CheckDeadlock scope is labelled with the menu id and is disposed when the
                // settings call returns or throws.
                using (new CheckDeadlock("GetItemPathEnable:" + menuId))
                {
                    Settings.GetItemPathEnable(menuId, out bool itemEnable);
                    enable = itemEnable;
                }

                FSLogger.DebugC("[%s1] GetItemPathEnable: %s2", s1: menuId, s2: enable ? "T" : "F");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check Multi-View running
        /// </summary>
        public static bool IsMultiviewRunning()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MULTIVIEW_STATE, out string multiviewStateString);

            if (!string.IsNullOrEmpty(multiviewStateString))
            {
                // The mode value must equal on exactly: {"mode":"on"} returns true, while "off",
                // "ON", a missing mode or an empty config string return false; text that is not a
                // JSON object makes Parse throw out of this method.
                JObject multiviewStateJson = JObject.Parse(multiviewStateString);
                if (multiviewStateJson["mode"] != null)
                {
                    if (multiviewStateJson["mode"].ToString() == "on")
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
