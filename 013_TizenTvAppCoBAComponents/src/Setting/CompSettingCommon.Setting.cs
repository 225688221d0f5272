using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The members the setting root (011's CompSetting, s/setting) and its tiles use: whether the
    /// quick settings show, and opening the settings app (org.tizen.menu) at a menu item or at its
    /// start.
    /// </summary>
    public sealed partial class CompSettingCommon
    {
        /// <summary>
        /// Whether the setting root shows its quick settings: set on menu on/off (outside the
        /// sidebar process) and when a child is shown or hidden again.
        /// </summary>
        public static bool ShowState { get; set; }

        /// <summary>Opens the settings app at value (a menu item, or the screen type with Below); forceBoost asks it to start boosted.</summary>
        public static void LaunchSettingApp(string value, RelocateType relocateType, bool forceBoost)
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
            if (forceBoost)
            {
                param.Add("__K_EX_FORCE_BOOST", "enable");
            }
            AppLauncher.LaunchApp("org.tizen.menu", param, false);
        }

        /// <summary>Opens the settings app at its start (all settings).</summary>
        public static void LaunchSettingApp()
        {
            var param = new Dictionary<string, string>();
            param.Add("__K_RELOCATE_BELOW", GetProcessName());
            AppLauncher.LaunchApp("org.tizen.menu", param, false);
        }

        /// <summary>
        /// Called when the preferred language changes so the tiles' UI JSON is made again in it.
        /// The tiles of this assembly build their UI JSON on each Update (nothing is kept here), so
        /// there is nothing to drop.
        /// </summary>
        public static void ClearUIJsonCache()
        {
        }

        /// <summary>Called when the setting root exits: the quick settings no longer show.</summary>
        public static void Dispose()
        {
            ShowState = false;
        }
    }
}
