/*
 * Groups layout change actions into three lists of their names, so an action that arrives as a
 * string can be classed with List.Contains as a picture-in-picture, size or position change. The
 * lists are built once, before first use, by turning each enum value into its name. An action in
 * none of the lists belongs to no group, and the lists as written share no name.
 */
using System.Collections.Generic;
using MSView.Models.MVLayout;

namespace MSView.Models.StateChange
{
    /// <summary>
    /// Which layout change actions (LayoutChangeAction names, as a request's Action carries them)
    /// toggle or move the picture-in-picture screen, change the screens' sizes, or change their
    /// positions; the presentation picks its animation and effect by them.
    /// </summary>
    internal static class StateChangeConfig
    {
        internal static class Action
        {
            public static readonly List<string> PIPActionList = Names(
                LayoutChangeAction.Screen1_ToPIP, LayoutChangeAction.Screen2_ToPIP,
                LayoutChangeAction.TopLeft, LayoutChangeAction.TopRight, LayoutChangeAction.BottomLeft, LayoutChangeAction.BottomRight,
                LayoutChangeAction.Screen1_PIP_TL, LayoutChangeAction.Screen2_PIP_TL);

            /// <summary>
            /// ToEven sits with the size changes, though it names no screen.
            /// </summary>
            public static readonly List<string> SizeChangeActionList = Names(
                LayoutChangeAction.Screen1_ToSmall, LayoutChangeAction.Screen1_ToMediumSmall, LayoutChangeAction.Screen1_ToMedium, LayoutChangeAction.Screen1_ToMediumLarge, LayoutChangeAction.Screen1_ToLarge,
                LayoutChangeAction.Screen2_ToSmall, LayoutChangeAction.Screen2_ToMediumSmall, LayoutChangeAction.Screen2_ToMedium, LayoutChangeAction.Screen2_ToMediumLarge, LayoutChangeAction.Screen2_ToLarge,
                LayoutChangeAction.Screen3_ToSmall, LayoutChangeAction.Screen3_ToMediumSmall, LayoutChangeAction.Screen3_ToMedium, LayoutChangeAction.Screen3_ToMediumLarge, LayoutChangeAction.Screen3_ToLarge,
                LayoutChangeAction.Screen4_ToSmall, LayoutChangeAction.Screen4_ToMediumSmall, LayoutChangeAction.Screen4_ToMedium, LayoutChangeAction.Screen4_ToMediumLarge, LayoutChangeAction.Screen4_ToLarge,
                LayoutChangeAction.Screen5_ToSmall, LayoutChangeAction.Screen5_ToMediumSmall, LayoutChangeAction.Screen5_ToMedium, LayoutChangeAction.Screen5_ToMediumLarge, LayoutChangeAction.Screen5_ToLarge,
                LayoutChangeAction.ToEven);

            /// <summary>
            /// Holds both the whole-layout moves (ToTop, ToMiddle, ToBottom and the switches) and
            /// the per-screen moves, which exist for screens 1 to 3 only.
            /// </summary>
            public static readonly List<string> PositionChangeActionList = Names(
                LayoutChangeAction.Screen_Switch, LayoutChangeAction.Column_Switch,
                LayoutChangeAction.Screen1_Switch, LayoutChangeAction.Screen2_Switch, LayoutChangeAction.Screen3_Switch, LayoutChangeAction.Screen4_Switch, LayoutChangeAction.Screen5_Switch,
                LayoutChangeAction.ToTop, LayoutChangeAction.ToMiddle, LayoutChangeAction.ToBottom,
                LayoutChangeAction.Screen1_ToTop, LayoutChangeAction.Screen2_ToTop, LayoutChangeAction.Screen3_ToTop,
                LayoutChangeAction.Screen1_ToBottom, LayoutChangeAction.Screen2_ToBottom, LayoutChangeAction.Screen3_ToBottom);

            /// <summary>
            /// Keeps the order of the arguments and any repeats. Enum.ToString gives each member's
            /// declared name, which is the string these lists are matched against.
            /// </summary>
            static List<string> Names(params LayoutChangeAction[] actions)
            {
                var names = new List<string>();
                foreach (var action in actions)
                {
                    names.Add(action.ToString());
                }
                return names;
            }
        }
    }
}
