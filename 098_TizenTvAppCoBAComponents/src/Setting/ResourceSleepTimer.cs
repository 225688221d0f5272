/*
 * Produces the sleep timer entry's localized text and its animated JSON preview. One Data overload
 * takes a preset (30, 60, 120 or 180 minutes, or off) and the other takes the minutes left on a
 * running timer. Both set the title, dim flag and animation frames on a ResourcePreview and
 * serialize it with Json.NET. Every running case shares the on-state animation file, and the
 * extension frame fields decide which frame shows when unfocused and how far the focused animation
 * plays.
 */
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSleepTimer
    {
        public enum TextType
        {
            SetupSleepTimer,
        }

        /// <summary>
        /// Declaration order gives Timer30 through TimerOff the values 0 to 4; the Min-suffixed
        /// members are aliases with the same values.
        /// </summary>
        public enum UIType
        {
            Timer30,
            Timer60,
            Timer120,
            Timer180,
            TimerOff,

            // The names the hotel and setting components (013, 011) give these.
            Timer30Min = Timer30,
            Timer60Min = Timer60,
            Timer120Min = Timer120,
            Timer180Min = Timer180,
        }

        /// <summary>
        /// Only SetupSleepTimer has a key; any other cast value is logged and returns an empty
        /// string.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.SetupSleepTimer: return ResourceSettingHelper.Text("TV_SID_EDEN_SETUP_OFF_TIMER");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", type.GetEnumName());
                    return "";
            }
        }

        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();
            preview.extension.dim = flagDim;
            preview.title = ResourceSettingHelper.Text("SID_SLEEP_TIMER");
            // After these three lines the animation range is frames 60 to 119, because the second
            // write to the end index replaces 59; every case below keeps that range except
            // TimerOff.
            preview.extension.focused_icon_animation_end_index = 59;
            preview.extension.focused_icon_animation_start_index = 60;
            preview.extension.focused_icon_animation_end_index = 119;

            switch (type)
            {
                case UIType.Timer30:
                    preview.subtitle = ResourceSettingHelper.Text("TV_SID_30_MIN");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    // The 30 minute preset rests on frame 30 and the longer presets on frame 0,
                    // while the focused count is the minutes plus one, for example 61 for Timer60.
                    preview.extension.unfocused_icon_index = 30;
                    preview.extension.focused_icon_animation_count = 31;
                    break;
                case UIType.Timer60:
                    preview.subtitle = ResourceSettingHelper.Text("TV_SID_60_MIN");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    preview.extension.unfocused_icon_index = 0;
                    preview.extension.focused_icon_animation_count = 61;
                    break;
                case UIType.Timer120:
                    preview.subtitle = ResourceSettingHelper.Text("TV_SID_120_MIN");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    preview.extension.unfocused_icon_index = 0;
                    preview.extension.focused_icon_animation_count = 121;
                    break;
                case UIType.Timer180:
                    preview.subtitle = ResourceSettingHelper.Text("TV_SID_180_MIN");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    preview.extension.unfocused_icon_index = 0;
                    preview.extension.focused_icon_animation_count = 181;
                    break;
                // The off state uses its own file and replaces the shared range with start 1, end
                // 60 and a count of 60.
                case UIType.TimerOff:
                    preview.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF");
                    preview.extension.unfocused_icon_index = 0;
                    preview.extension.focused_icon_animation_start_index = 1;
                    preview.extension.focused_icon_animation_end_index = 60;
                    preview.extension.focused_icon_animation_count = 60;

                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/55_sleeptimer_Off.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/55_sleeptimer_Off.json");
                    break;
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", type.GetEnumName());
                    return "";
            }

            return JsonConvert.SerializeObject(preview);
        }

        /// <summary>
        /// Describes a running timer from the minutes left. The frame math follows the presets,
        /// with the unfocused frame at remainTime modulo 60 and the focused count at remainTime
        /// plus one.
        /// </summary>
        public static string Data(int remainTime, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();
            preview.extension.dim = flagDim;
            preview.title = ResourceSettingHelper.Text("SID_SLEEP_TIMER");
            // string.Format inserts the minute count wherever the localized template has {0}.
            preview.subtitle = string.Format(ResourceSettingHelper.Text("TV_SID_MIX_MIN_REMANING"), remainTime.ToString());
            // For example, 90 minutes left gives frame 30 and count 91, and 45 gives frame 45 and
            // count 46; a negative remainTime gives a negative frame, because the C# remainder
            // keeps the dividend's sign.
            int index = remainTime % 60;
            preview.extension.unfocused_icon_index = index;
            preview.extension.focused_icon_animation_start_index = 60;
            preview.extension.focused_icon_animation_end_index = 119;

            preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
            preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
            preview.extension.focused_icon_animation_count = remainTime + 1;

            return JsonConvert.SerializeObject(preview);
        }
    }
}
