/*
 * Builds the same sleep-after tile as the enum-based off-timer builder, but from an integer code
 * from 0 to 4. Code 0 is off and 1 to 4 are one to four hours. This matches the order of
 * SleepOptionCommon.SleepAfterOptionListNotSupportMotionDetector, so a position in that list gives
 * the tile with the same label.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;
using System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingOffTimerFrame
    {
        public static UIJsonSettingTile Data(int uiType)
        {
            UIJsonSettingTile data = new UIJsonSettingTile();

            // The timer-on animation is the default; only code 0 replaces both icons with the off
            // animation.
            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_On.json");
            data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_On.json");

            data.title = ResourceHelper.GetText(ResourceHelper.TextType.SleepAfter);

            switch (uiType)
            {
                case 0:
                    {
                        // Code 0 still sets a 60-frame count, like code 1.
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Off);
                        data.extension.focused_icon_animation_count = 60;
                        data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_Off.json");
                        data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_Off.json");
                        break;
                    }
                // Animation frames equal the timer length in minutes, so code 3 gives 180 frames
                // with the After3Hours subtitle.
                case 1:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After1Hour);
                        data.extension.focused_icon_animation_count = 60;
                        break;
                    }
                case 2:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After2Hours);
                        data.extension.focused_icon_animation_count = 120;
                        break;
                    }
                case 3:
                    {                        
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After3Hours);
                        data.extension.focused_icon_animation_count = 180;
                        break;
                    }
                case 4:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After4Hours);
                        data.extension.focused_icon_animation_count = 240;
                        break;
                    }
                default:
                    {
                        // Codes below 0 or above 4, such as 5 or -1, throw a System.Exception
                        // naming the code.
                        throw new global::System.Exception(string.Format("Wrong uiType: {0}", uiType));
                    }
            }
            
            return data;
        }
    }
}
