/*
 * Builds the sleep-after setting tile from the ambient off-timer enum. It starts with the timer-on
 * animation for both focus states. The switch then sets the localized subtitle and the number of
 * animation frames, and only the Off case swaps in the off animation. Values outside the five
 * listed cases throw instead of producing a tile.
 */
using Tizen.TV.System.Screen;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;
using System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingOffTimer
    {
        public static UIJsonSettingTile Data(ScreenManagerAmbientOfftimerSettingValue uiType)
        {
            UIJsonSettingTile data = new UIJsonSettingTile();
         
            // These on icons are the default for every timer length. The Off case below overwrites
            // both, so this assignment must stay before the switch.
            data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_On.json");
            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_On.json");
            data.title = ResourceHelper.GetText(ResourceHelper.TextType.SleepAfter);

            switch (uiType)
            {
                case ScreenManagerAmbientOfftimerSettingValue.Off:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Off);
                        // Off still gets a 60-frame count, the same as one hour, while its icon
                        // switches to the off animation.
                        data.extension.focused_icon_animation_count = 60;
                        data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_Off.json");
                        data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_offtimer_Off.json");
                        break;
                    }
                // The frame count equals the timer length in minutes: one hour is 60, two hours
                // 120, three 180 and four 240.
                case ScreenManagerAmbientOfftimerSettingValue.After1Hour:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After1Hour);
                        ///@note 1s : 1frame, 60s : 60frame
                        /// : 1Hour -> 1s x 60frame
                        data.extension.focused_icon_animation_count = 60;
                        break;
                    }
                case ScreenManagerAmbientOfftimerSettingValue.After2Hours:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After2Hours);
                        ///@note 1s : 1frame, 60s : 60frame
                        /// : 2Hour -> 1s x 120frame
                        data.extension.focused_icon_animation_count = 120;
                        break;
                    }
                case ScreenManagerAmbientOfftimerSettingValue.After3Hours:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After3Hours);
                        ///@note 1s : 1frame, 60s : 60frame
                        /// : 3Hour -> 1s x 180frame
                        data.extension.focused_icon_animation_count = 180;
                        break;
                    }
                case ScreenManagerAmbientOfftimerSettingValue.After4Hours:
                    {
                        data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.After4Hours);
                        ///@note 1s : 1frame, 60s : 60frame
                        /// : 4 Hour -> 1s x 240frame
                        data.extension.focused_icon_animation_count = 240;
                        break;
                    }
                default:
                    {
                        // Any other value, such as an integer cast to the enum with no case here,
                        // throws a System.Exception whose message names the value, so callers must
                        // pass only the listed settings.
                        throw new global::System.Exception(string.Format("Wrong uiType: {0}", uiType));
                    }
            }
            
            return data;
        }
    }
}
