/*
 * Groups the vconf keys and virtual screen ids used across the program with small helpers that
 * publish state through vconf and control the ambient app. VconfControl writes through Utils,
 * which logs and swallows failures, so none of its methods throw when a write fails.
 */
using System;
using Tizen.TV.System;

namespace VisualController
{
    class VconfControl
    {
        public static void SetRunningState(RunningState mode)
        {
            // Stores the enum member name as the string value.
            Utils.SetVconfString(VconfKeys.RUNNING_STATE, mode.ToString());
        }
        /// <summary>
        /// isDim true writes "dim"; false writes "enable".
        /// </summary>
        public static void SetFlexMoveMenu(bool isDim)
        {
            if (isDim)
            {
                Utils.SetVconfString(VconfKeys.FLEX_MOVE_MENU, "dim");
            }
            else
            {
                Utils.SetVconfString(VconfKeys.FLEX_MOVE_MENU, "enable");
            }
        }
        public static void ControlActiveAmbinet(bool isDim)
        {
            if (isDim)
            {
                /* 0: None, 1: Dim, 2:Info */
                Utils.LaunchApp(AppId.ACTIVE_AMBIENT, "type", 0.ToString());
            }
            else
            {
                // Restores the type stored in the ambient setting key; when the read fails and
                // returns -1, no launch is made.
                int activeAmbinetType = Utils.GetVconfInt(VconfKeys.ACTIVE_AMBIENT);
                if (activeAmbinetType != -1)
                {
                    Utils.LaunchApp(AppId.ACTIVE_AMBIENT, "type", Convert.ToString(activeAmbinetType));
                }
            }
        }
    }

    class VconfKeys
    {
        public VconfKeys() { }
        /// <summary>
        /// Plain key paths passed unchanged to the Vconf get, set and notify calls in Utils.
        /// </summary>
        public static readonly string VIRTUAL_SCREEN_INFO = "memory/visualcontroller/virtual_screen_info";
        public static readonly string RUNNING_STATE = "memory/visualcontroller/running_state";

        public static readonly string FLEX_MOVE_MENU = "memory/visualcontroller/flex_move_screen";
        public static readonly string IS_COLD_BOOT_STATE = "memory/visualcontroller/is_cold_boot_state";
        public static readonly string VS_TOP_APP_ID = "memory/visualcontroller/vs_top_app_id";
        public static readonly string HBBTV_APP_ID = "memory/hbbtv/app_tizen_id";
        public static readonly string MULTISCREEN_INFO = "memory/multiscreen/info";
        public static readonly string ACTIVE_AMBIENT = "db/menu/general/activeambient";

        public static readonly string FACTORY_RESET_COUNT = "db/factory/factory_reset_count";
        public static readonly string SERVICE_RESET_COUNT = "db/factory/service_reset_count";
        public static readonly string TVVIEWER_PIVOT_USER_CUSTOM = "db/tv-viewer/pivot/user_custom_on_switch_pc";
        public static readonly string MOUSE_PRIMARY_BUTTON = "db/menu/system/device_manager/mouse_settings/mouse_option/primary_button";
        public static readonly string TVS_CURRENT_SOURCE = "memory/eden/source/current_source";
    }

    /// <summary>
    /// Fixed numeric ids for virtual screens, exposed as static readonly fields rather than
    /// constants.
    /// </summary>
    class VirtualScreenId
    {
        public VirtualScreenId() { }
        public static readonly int DEFAULT = 100;
        public static readonly int BACKGROUND = 101;
        public static readonly int MAIN = 102;
        public static readonly int FOREGROUND = 103;
        public static readonly int UI = 199;
        public static readonly int AOV = 900;
    }
}
