/*
 * Builds the sleep-after setting tile from the motion sensor enum and maps a list index to the
 * stored sleep-after value. Data starts from the timer-on animation and sets the localized
 * subtitle and an animation frame count equal to the timeout in minutes. Only Off switches to the
 * off animation. OptionValue follows the order of
 * SleepOptionCommon.SleepAfterOptionListSupportMotionDetector, so a list position becomes a value
 * string.
 */
using Tizen.TV.System.Screen;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;
using System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingSleepAfter
    {
        public static UIJsonSettingTile Data(ScreenManagerMotionSensorSettingValue uiType)
        {
            UIJsonSettingTile data = new UIJsonSettingTile();
            data.title = ResourceHelper.GetText(ResourceHelper.TextType.SleepAfter);
            // Both icons default to the timer-on animation. The switch overwrites them only for
            // Off, so these lines must run first.
            data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_On.json");
            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_On.json");

            switch (uiType)
            {
                case ScreenManagerMotionSensorSettingValue.Off:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Off);
                        // Off keeps a 60-frame count while showing the off animation.
                        data.extension.focused_icon_animation_count = 60;
                        data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_Off.json");
                        data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_Off.json");
                        break;
                    }
                // Frame counts equal minutes: 5, 15 and 30 here, then 60, 120 and 240 for one, two
                // and four hours. There is no three-hour case.
                case ScreenManagerMotionSensorSettingValue.After5Mins:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After5Mins);
                        data.extension.focused_icon_animation_count = 5;
                        break;
                    }
                case ScreenManagerMotionSensorSettingValue.After15Mins:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After15Mins);
                        data.extension.focused_icon_animation_count = 15;
                        break;
                    }
                case ScreenManagerMotionSensorSettingValue.After30Mins:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After30Mins);
                        data.extension.focused_icon_animation_count = 30;
                        break;
                    }
                case ScreenManagerMotionSensorSettingValue.After1Hour:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After1Hour);
                        data.extension.focused_icon_animation_count = 60;
                        break;
                    }
                case ScreenManagerMotionSensorSettingValue.After2Hours:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After2Hours);
                        data.extension.focused_icon_animation_count = 120;
                        break;
                    }
                case ScreenManagerMotionSensorSettingValue.After4Hours:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After4Hours);
                        data.extension.focused_icon_animation_count = 240;
                        break;
                    }
                default:
                    {
                        // Any other value, including an integer cast to the enum, throws a
                        // System.Exception naming it rather than returning a tile.
                        throw new global::System.Exception(string.Format("Wrong uiType: {0}", uiType));
                    }
            }
            
            return data;
        }

        public static string OptionValue(int index)
        {
            string ret = string.Empty;

            // Indexes follow the support-motion-detector list: 0 off, 1 5mins, 2 15mins, 3 30mins,
            // 4 1hour, 5 2hours and 6 4hours. Unlike Data, this never throws; index 7 or -1 falls
            // back to "off".
            switch (index)
            {
                case 0:
                    ret = "off";
                    break;
                case 1:
                    ret = "5mins";
                    break;
                case 2:
                    ret = "15mins";
                    break;
                case 3:
                    ret = "30mins";
                    break;
                case 4:
                    ret = "1hour";
                    break;
                case 5:
                    ret = "2hours";
                    break;
                case 6:
                    ret = "4hours";
                    break;
                default:
                    ret = "off";
                    break;
            }

            return ret;
        }
    }
}
