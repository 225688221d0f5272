/*
 * Builds the motion detector setting tile and maps an option list index to its stored value. Data
 * takes a level from 1 to 3, while OptionValue takes a 0-based index, so low is 1 in Data but 0 in
 * OptionValue. Both fall back to medium for any unknown input instead of failing.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceMotionDetector
    {
        public static UIJsonSettingTile Data(int uiType)
        {
            UIJsonSettingTile data = new UIJsonSettingTile();
            data.title = ResourceHelper.GetText(ResourceHelper.TextType.MotionDetector);

            // Each level uses one animation file for both focus states. For example, uiType 3
            // gives the High subtitle and the _h.json icon, while uiType 0 or 4 gets the medium
            // tile.
            switch (uiType)
            {
                case 1:
                    data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Low);
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_motion_detector_l.json");
                    data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_motion_detector_l.json");
                    break;
                case 2:
                    data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Medium);
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_motion_detector_m.json");
                    data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_motion_detector_m.json");
                    break;
                case 3:
                    data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.High);
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_motion_detector_h.json");
                    data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_motion_detector_h.json");
                    break;
                default:
                    data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Medium);
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_motion_detector_m.json");
                    data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_motion_detector_m.json");
                    break;
            }
            return data;
        }

        public static string OptionValue(int index)
        {
            string ret = string.Empty;

            // Index order matches SleepOptionCommon.MotionDetectorOptionList (Low, Medium, High),
            // so a list position maps straight to a value here. Index 5 or -1 returns "medium".
            switch (index)
            {
                case 0:
                    ret = "low";
                    break;
                case 1:
                    ret = "medium";
                    break;
                case 2:
                    ret = "high";
                    break;
                default:
                    ret = "medium";
                    break;
            }

            return ret;
        }
    }
}
