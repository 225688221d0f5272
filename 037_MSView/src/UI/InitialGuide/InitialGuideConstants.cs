/*
 * Picks the key-guide image that shows the Enter key for the current smart remote type. A default
 * path inside the multiscreen package is computed once, when the type is first used. GetImagePath
 * replaces that default with a per-remote path when the configured type has a case.
 * GetImagePostfix adds a "_cn" variant suffix when Android-on-Tizen support is on. Package paths
 * end in ".png" on Tizen Lite and ".svg" otherwise, while common key-guide paths are passed
 * without an extension.
 */
using MSView.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MSView.UI.InitialGuide
{
    static class InitialGuideConstants
    {
        /// <summary>
        /// Evaluated once, at type initialisation, so the Lite check and the resource lookup do not
        /// run again; GetImagePath starts from whatever this field holds when it is called.
        /// </summary>
        public static string DefaultRemoteGuidePath = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_remote_enter" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));

        public static string GetImagePath()
        {
            // Starting from the default means a remote type with no matching case, or a lookup
            // that throws, still returns a usable path.
            string result = DefaultRemoteGuidePath;

            try
            {
                // Example: PREMIUM on a non-Lite device with Android-on-Tizen support gives
                // "initial_guide/multiview_img_remote_enter_q_mled_cn.svg"; the SERO case never
                // takes the postfix, and ECONOMIC, Y23_METAL and the AOT cases use fixed names.
                switch (CommonConfig.SmartControlType)
                {
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_ECONOMIC:
                        result = ResourceUtility.GetCommonResourcePath("remote_keyguide/e_middle_enter");
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_PREMIUM:
                        result = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "initial_guide/multiview_img_remote_enter_q_mled" + GetImagePostfix() + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_WHITE_SERIF:
                        result = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "initial_guide/multiview_img_remote_enter_frame_serif" + GetImagePostfix() + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_WHITE_SERO:
                        result = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "initial_guide/multiview_img_remote_enter_sero" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_EFFICIENT:
                        result = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "initial_guide/multiview_img_remote_enter_bu8000" + GetImagePostfix() + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_WHITE_COMPACT:
                        result = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "initial_guide/multiview_img_remote_enter_monitor_freestyleremote" + GetImagePostfix() + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_Y23_BLACK:
                        result = ResourceUtility.GetCommonResourcePath("remote_keyguide/b_middle_enter" + GetImagePostfix());
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_Y23_BLACK_ENTRY:
                        result = ResourceUtility.GetCommonResourcePath("remote_keyguide/b_middle_enter_entry");
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_Y23_METAL:
                        result = ResourceUtility.GetCommonResourcePath("remote_keyguide/m_middle_enter");
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_Y23_WHITE:
                        result = ResourceUtility.GetCommonResourcePath("remote_keyguide/w_middle_enter" + GetImagePostfix());
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_Y23_BLACK_AOT:
                        result = ResourceUtility.GetCommonResourcePath("remote_keyguide/b_middle_enter_cn");
                        break;
                    case MVConfig.SmartControlType.SYSTEM_INFO_SC_TYPE_Y23_WHITE_AOT:
                        result = ResourceUtility.GetCommonResourcePath("remote_keyguide/w_middle_enter_cn");
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Only logs. The result keeps its value from before the throw, because each case
                // assigns it only after its path has been fully built. The null-coalesce keeps a
                // null message from reaching the logger.
                FSLogger.Error(e.Message ?? "");
            }

            return result;
        }

        /// <summary>
        /// Returns "_cn" when Android-on-Tizen support is on and an empty string otherwise, so file
        /// names stay unchanged on other devices.
        /// </summary>
        private static string GetImagePostfix()
        {
            return CommonConfig.IsAndroidOnTizenSupport ? "_cn" : "";
        }
    }
}
