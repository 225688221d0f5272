/*
 * Static helpers for a bottom menu that share no state. They launch the settings app at a given
 * menu item, supply the parental-lock menu ID, detect multiview from a JSON config string, and ask
 * the settings service whether a menu item is enabled.
 */
using System;
using System.Collections.Generic;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.Settings.Settings;

namespace ContentsBrowser
{
    public static class WelrolorBottomUtil
    {
        /// <summary>
        /// Passes the menu ID to the "org.tizen.menu" app under the "menuitem" bundle key.
        /// </summary>
        public static void LaunchSettingApp(string menuId)
        {
            Dictionary<string, string> bundle = new Dictionary<string, string>();
            bundle.Add("menuitem", menuId);
            AppLauncher.LaunchApp("org.tizen.menu", bundle);
        }
        public static string GetChannelLockMenuItemId()
        {
            return "parental-lock";
        }
        /// <summary>
        /// True only when the multiview config is a non-empty JSON object whose "mode" is exactly
        /// "on"; an empty value, unparsable text or any other mode gives false.
        /// </summary>
        public static bool IsMultiviewRunning()
        {
            //flux_api 에서. isMultiviewRuning()
            string mvConfig;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MULTIVIEW_CONFIG, out mvConfig);
            if (!string.IsNullOrEmpty(mvConfig))
            {
                SafeJsonElement json = JsonMapper.ToObject(mvConfig);
                if (json != null
                    && json["mode"] != null
                    && json["mode"].ToString() == "on")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The return value says whether the query ran, and enable holds the answer. enable stays
        /// false when settings isn't ready or the call throws, and in both cases the method returns
        /// false.
        /// </summary>
        public static bool CheckMenuItemEnable(string menuId, out bool enable)
        {
            enable = false;
            try
            {
                if(!Tizen.TV.Service.Settings.Settings.FlagServiceReady())
                {
                    FSLogger.ErrorC("[CBHome] Settings is not ready...!");
                    return false;
                }        
                using (new CheckDeadlock("GetItemPathEnable:"+menuId))
                {
                    GetItemPathEnable(menuId, out enable);
                }
                FSLogger.DebugC($"[CBHome] [3.23.05121] [{menuId}] GetItemPathEnable: {(enable ? "TRUE" : "FALSE")}");
            }
            catch (Exception E)
            {

                FSLogger.ErrorC($"[CBHome]{E.Message}");
                return false;
            }
            return true;
        }
    }
}
