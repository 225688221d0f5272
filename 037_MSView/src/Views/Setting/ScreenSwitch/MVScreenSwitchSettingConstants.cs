/*
 * Static values shared by the screen switch setting view. They cover arrow image paths resolved
 * once from the multiscreen app's resources, arrow sizes, a hide timeout and a map from key names
 * to switch directions.
 */
using System.Collections.Generic;

using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

using MSView.Controls.ScreenSwitch;

namespace MSView.Views.Setting.ScreenSwitch
{
    internal class MVScreenSwitchSettingConstants
    {
        public MVScreenSwitchSettingConstants()
        {
        }
        internal static string UpArrowImgPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "switch/multiview_ic_arrow_up.json");
        internal static string DownArrowImgPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "switch/multiview_ic_arrow_down.json");
        internal static string LeftArrowImgPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "switch/multiview_ic_arrow_left.json");
        internal static string RightArrowImgPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "switch/multiview_ic_arrow_right.json");

        /// <summary>
        /// Vertical and horizontal arrows swap width and height, 9 by 13 against 13 by 9.
        /// </summary>
        internal static int VerticalArrowWidth = 9;
        internal static int VerticalArrowHeight = 13;
        internal static int HorizontalArrowWidth = 13;
        internal static int HorizontalArrowHeight = 9;

        internal static uint HIDE_TIMEOUT = 10000;

        /// <summary>
        /// Only the four arrow key names are present, compared case-sensitively, so every other key
        /// name has no entry.
        /// </summary>
        internal static Dictionary<string, ScreenSwitchDirection> KeyToDirectionMap = new Dictionary<string, ScreenSwitchDirection>()
        {
            { "Up", ScreenSwitchDirection.Up },
            { "Down", ScreenSwitchDirection.Down },
            { "Left", ScreenSwitchDirection.Left },
            { "Right", ScreenSwitchDirection.Right },
        };
    }
}
