using MSView.Controls.MVLayout;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MSView.Common
{
    /// <summary>
    /// The layout change action (MVLayoutStyle's ActionMap key) that does something to one screen,
    /// by the screen's number: Screen 3 rotates with Screen3_Rotate, and so on. A position that is
    /// not a numbered screen gives Invalid.
    /// </summary>
    internal static class MVLayoutUtil
    {
        static LayoutChangeAction ByScreen(MVScreenPosition pos, LayoutChangeAction screen1Action)
        {
            int index = (int)pos;
            if (index < (int)MVScreenPosition.Screen1 || index > (int)MVScreenPosition.Screen5)
            {
                return LayoutChangeAction.Invalid;
            }
            // The per-screen actions come in runs of five, Screen1_X to Screen5_X.
            return screen1Action + (index - (int)MVScreenPosition.Screen1);
        }

        public static LayoutChangeAction GetRotateActionByMVScreenPosition(MVScreenPosition pos) => ByScreen(pos, LayoutChangeAction.Screen1_Rotate);

        public static LayoutChangeAction GetScreenSwitchActionByMVScreenPosition(MVScreenPosition pos) => ByScreen(pos, LayoutChangeAction.Screen1_Switch);

        public static LayoutChangeAction GetControlModeOnActionByMVScreenPosition(MVScreenPosition pos) => ByScreen(pos, LayoutChangeAction.Screen1_ToControl);

        public static LayoutChangeAction GetRemoveActionByMVScreenPosition(MVScreenPosition pos) => ByScreen(pos, LayoutChangeAction.Screen1_Remove);

        /// <summary>The size actions run Small, MediumSmall, Medium, MediumLarge, Large for each screen.</summary>
        public static LayoutChangeAction GetLargeActionByMVScreenPosition(MVScreenPosition pos)
        {
            var small = GetSmallActionByMVScreenPosition(pos);
            return small == LayoutChangeAction.Invalid ? small : small + (LayoutChangeAction.Screen1_ToLarge - LayoutChangeAction.Screen1_ToSmall);
        }

        public static LayoutChangeAction GetSmallActionByMVScreenPosition(MVScreenPosition pos)
        {
            int index = (int)pos;
            if (index < (int)MVScreenPosition.Screen1 || index > (int)MVScreenPosition.Screen5)
            {
                return LayoutChangeAction.Invalid;
            }
            int run = LayoutChangeAction.Screen2_ToSmall - LayoutChangeAction.Screen1_ToSmall;
            return LayoutChangeAction.Screen1_ToSmall + run * (index - (int)MVScreenPosition.Screen1);
        }

        /// <summary>Only the first two screens can become the picture in picture.</summary>
        public static LayoutChangeAction GetPIPActionByMVScreenPosition(MVScreenPosition pos)
        {
            switch (pos)
            {
                case MVScreenPosition.Screen1:
                    return LayoutChangeAction.Screen1_ToPIP;
                case MVScreenPosition.Screen2:
                    return LayoutChangeAction.Screen2_ToPIP;
                default:
                    return LayoutChangeAction.Invalid;
            }
        }

        /// <summary>Moves the picture in picture to the corner given.</summary>
        public static LayoutChangeAction GetPIPToggleActionByPIPPositionType(PIPPositionType type)
        {
            switch (type)
            {
                case PIPPositionType.TopLeft:
                    return LayoutChangeAction.TopLeft;
                case PIPPositionType.BottomLeft:
                    return LayoutChangeAction.BottomLeft;
                case PIPPositionType.BottomRight:
                    return LayoutChangeAction.BottomRight;
                case PIPPositionType.TopRight:
                    return LayoutChangeAction.TopRight;
                default:
                    return LayoutChangeAction.Invalid;
            }
        }

        /// <summary>Moves the ultra-wide layout's small screens to the top, middle or bottom.</summary>
        public static LayoutChangeAction GetUltraWidePositionChangeActionByUltraWidePositionType(UltraWidePositionType type)
        {
            switch (type)
            {
                case UltraWidePositionType.Top:
                    return LayoutChangeAction.ToTop;
                case UltraWidePositionType.Middle:
                    return LayoutChangeAction.ToMiddle;
                case UltraWidePositionType.Bottom:
                    return LayoutChangeAction.ToBottom;
                default:
                    return LayoutChangeAction.Invalid;
            }
        }

        /// <summary>Toggles side by side: a layout of unequal screens goes even, an even one back (ToPAP).</summary>
        public static LayoutChangeAction GetPAPToggleActionByLayoutSizeType(MVState state)
        {
            return state?.GetLayoutSizeType() == LayoutSizeType.EVEN ? LayoutChangeAction.ToPAP : LayoutChangeAction.ToEven;
        }

        /// <summary>
        /// The layout the screen-switch action of the mobile screen leads to from layoutID; the
        /// layout itself when it has no such action.
        /// </summary>
        public static string GetLayoutIDForScreenSwitchActionByMVScreenPosition(string layoutID, MVScreenPosition mobileScreen, MVScreenPosition screenCount)
        {
            var style = MVLayoutFactory.LayoutDataManager?.GetMVLayoutStyle(layoutID);
            var action = GetScreenSwitchActionByMVScreenPosition(mobileScreen);
            if (style?.ActionMap != null && style.ActionMap.TryGetValue(action, out string next) && !string.IsNullOrEmpty(next))
            {
                return next;
            }
            return layoutID;
        }
    }
}
