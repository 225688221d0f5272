/*
 * Holds fixed lookup tables that tell the screen-position settings view which arrow images to show
 * for each screen in a multiview layout, plus the arrow image paths and size. Each layout mode has
 * one table per screen count, mapping a screen position to an arrow group, and a second table
 * keyed by screen type that points at those per-count tables. To get the arrows for a screen, pick
 * the mode's by-screen-type table, index it with the screen type, then index the result with the
 * position. Static fields are initialized in textual order, so each per-count table must stay
 * declared above the by-screen-type table that references it.
 */
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;

using SystemLogger = Tizen.Log;
using Tizen.Applications;
using AppPlatform = Tizen.Applications.Application;
using Tizen.TV.Logger;
using Tizen.TV.NUI;
using Tizen.TV.UIFW.UIConfig;
using MSView.Models;
using MSView.Models.MVLayout;

namespace MSView.Views.Setting.ScreenPosition
{
    using MVLayout = MSView.Models.MVLayout;
    /// <summary>
    /// Only static members, so every caller shares the same dictionary instances; changing an entry
    /// in an inner table changes what every by-screen-type lookup returns.
    /// </summary>
    internal class MVScreenPositionSettingConstants
    {
        #region arrow img
        /// <summary>
        /// Both paths are resolved once, when the class is first used, by passing the package id
        /// and a file name to ResourceUtility.
        /// </summary>
        internal static string UpArrowImgPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_ic_arrow_up.json");
        internal static string DownArrowImgPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_ic_arrow_down.json");
        /// <summary>
        /// Width and height of an arrow image, as plain integers with no unit attached here.
        /// </summary>
        internal static int ArrowWidth { get; } = 9;
        internal static int ArrowHeight { get; } = 13;
        /// <summary>
        /// Names which arrows a screen position shows: neither, only the up arrow, only the down
        /// arrow, or both.
        /// </summary>
        internal enum ScreenPositionArrowGroup { None, UpOnly, DownOnly, Both}; 
        #endregion

        #region normal mode
        /// <summary>
        /// The first screen gets only a down arrow and the second only an up arrow. Indexing with a
        /// position that has no entry throws KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> TwoScreenArrowGroupMap { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.DownOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.UpOnly}
        };

        /// <summary>
        /// Main only down, Sub2 only up, and Sub1 in between gets both.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> ThreeScreenArrowGroupMap { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.DownOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.Both},
            { MVScreenPosition.Sub2, ScreenPositionArrowGroup.UpOnly}
        };

        /// <summary>
        /// Holds references to the two tables above rather than copies. Because it is initialized
        /// after them, both values are non-null; moved above them, it would capture null values.
        /// </summary>
        internal static Dictionary<MVLayout.ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>> ArrowGroupMapByScreenType = new Dictionary<ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>>
        {
            { ScreenType.Screen2, TwoScreenArrowGroupMap },
            { ScreenType.Screen3, ThreeScreenArrowGroupMap }
        };
        #endregion

        #region normal ark mode
        /// <summary>
        /// Mirror of the normal two-screen table, with the directions swapped: Main only up, Sub1
        /// only down.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> TwoScreenArrowGroupArkMap { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.UpOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.DownOnly}
        };

        /// <summary>
        /// Swaps the normal three-screen table end for end: Main only up, Sub1 both, Sub2 only
        /// down.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> ThreeScreenArrowGroupArkMap { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.UpOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.Both},
            { MVScreenPosition.Sub2, ScreenPositionArrowGroup.DownOnly}
        };

        /// <summary>
        /// Same lookup shape as the normal by-screen-type table, but it points at the mirrored
        /// tables above.
        /// </summary>
        internal static Dictionary<MVLayout.ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>> ArrowGroupArkMapByScreenType = new Dictionary<ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>>
        {
            { ScreenType.Screen2, TwoScreenArrowGroupArkMap },
            { ScreenType.Screen3, ThreeScreenArrowGroupArkMap }
        };
        #endregion

        #region ultrawide top mode
        /// <summary>
        /// Same content as the normal two-screen table, but a separate instance, so editing one
        /// leaves the other unchanged.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> TwoScreenArrowGroupMapForUltraWideTop { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.DownOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.UpOnly}
        };

        /// <summary>
        /// Unlike normal mode, Sub1 here shows only a down arrow, so the three positions read down,
        /// down, up.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> ThreeScreenArrowGroupMapForUltraWideTop { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.DownOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.DownOnly},
            { MVScreenPosition.Sub2, ScreenPositionArrowGroup.UpOnly}
        };

        /// <summary>
        /// Groups the ultrawide-top tables by screen count, following the same order rule as the
        /// other by-screen-type tables.
        /// </summary>
        internal static Dictionary<MVLayout.ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>> ArrowGroupMapForUltraWideTopByScreenType = new Dictionary<ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>>
        {
            { ScreenType.Screen2, TwoScreenArrowGroupMapForUltraWideTop },
            { ScreenType.Screen3, ThreeScreenArrowGroupMapForUltraWideTop }
        };
        #endregion

        #region ultrawide bottom mode
        /// <summary>
        /// Main only up, Sub1 only down, the same values as the two-screen table for normal ark
        /// mode.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> TwoScreenArrowGroupMapForUltraWideBottom { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.UpOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.DownOnly}
        };

        /// <summary>
        /// The three positions read up, down, up, so no position shows both arrows.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> ThreeScreenArrowGroupMapForUltraWideBottom { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.UpOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.DownOnly},
            { MVScreenPosition.Sub2, ScreenPositionArrowGroup.UpOnly}
        };

        /// <summary>
        /// Keys Screen2 and Screen3 to the two ultrawide-bottom tables declared above.
        /// </summary>
        internal static Dictionary<MVLayout.ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>> ArrowGroupMapForUltraWideBottomByScreenType = new Dictionary<ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>>
        {
            { ScreenType.Screen2, TwoScreenArrowGroupMapForUltraWideBottom },
            { ScreenType.Screen3, ThreeScreenArrowGroupMapForUltraWideBottom }
        };
        #endregion

        #region ultrawide middle mode
        /// <summary>
        /// Main is the only position with both arrows, then Sub1 only down and Sub2 only up.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> ThreeScreenArrowGroupMapForUltraWideMiddle { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.Both },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.DownOnly},
            { MVScreenPosition.Sub2, ScreenPositionArrowGroup.UpOnly}
        };

        /// <summary>
        /// Has only a Screen3 entry, so indexing it with Screen2 throws KeyNotFoundException and
        /// TryGetValue returns false.
        /// </summary>
        internal static Dictionary<MVLayout.ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>> ArrowGroupMapForUltraWideMiddleByScreenType = new Dictionary<ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>>
        {
            { ScreenType.Screen3, ThreeScreenArrowGroupMapForUltraWideMiddle }
        };
        #endregion

        #region ultrawide ark top mode
        /// <summary>
        /// Same values as the ultrawide-top two-screen table: Main only down, Sub1 only up.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> TwoScreenArrowGroupMapForArkUltraWideTop { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.DownOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.UpOnly}
        };

        /// <summary>
        /// Here Sub2, not Sub1, gets both arrows, so the positions read down, up, both.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> ThreeScreenArrowGroupMapForArkUltraWideTop { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.DownOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.UpOnly},
            { MVScreenPosition.Sub2, ScreenPositionArrowGroup.Both}
        };

        /// <summary>
        /// Keys both screen counts to the ark ultrawide-top tables, which must be declared above
        /// it.
        /// </summary>
        internal static Dictionary<MVLayout.ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>> ArrowGroupMapForArkUltraWideTopByScreenType = new Dictionary<ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>>
        {
            { ScreenType.Screen2, TwoScreenArrowGroupMapForArkUltraWideTop },
            { ScreenType.Screen3, ThreeScreenArrowGroupMapForArkUltraWideTop }
        };
        #endregion

        #region ultrawide ark bottom mode
        /// <summary>
        /// Main only up and Sub1 only down, the reverse of the ark ultrawide-top two-screen table.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> TwoScreenArrowGroupMapForArkUltraWideBottom { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.UpOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.DownOnly}
        };

        /// <summary>
        /// Same values as the normal ark three-screen table: up, both, down.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> ThreeScreenArrowGroupMapForArkUltraWideBottom { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.UpOnly },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.Both},
            { MVScreenPosition.Sub2, ScreenPositionArrowGroup.DownOnly}
        };

        /// <summary>
        /// Keys both screen counts to the ark ultrawide-bottom tables above.
        /// </summary>
        internal static Dictionary<MVLayout.ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>> ArrowGroupMapForArkUltraWideBottomByScreenType = new Dictionary<ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>>
        {
            { ScreenType.Screen2, TwoScreenArrowGroupMapForArkUltraWideBottom },
            { ScreenType.Screen3, ThreeScreenArrowGroupMapForArkUltraWideBottom }
        };
        #endregion

        #region ultrawide ark middle mode
        /// <summary>
        /// Swaps the Sub1 and Sub2 directions of the ultrawide middle table: Main both, Sub1 only
        /// up, Sub2 only down.
        /// </summary>
        internal static Dictionary<MVScreenPosition, ScreenPositionArrowGroup> ThreeScreenArrowGroupMapForArkUltraWideMiddle { get; private set; } = new Dictionary<MVScreenPosition, ScreenPositionArrowGroup>
        {
            { MVScreenPosition.Main, ScreenPositionArrowGroup.Both },
            { MVScreenPosition.Sub1, ScreenPositionArrowGroup.UpOnly},
            { MVScreenPosition.Sub2, ScreenPositionArrowGroup.DownOnly}
        };

        /// <summary>
        /// Like the plain middle-mode table, this has only a Screen3 key, so a Screen2 lookup finds
        /// nothing.
        /// </summary>
        internal static Dictionary<MVLayout.ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>> ArrowGroupMapForArkUltraWideMiddleByScreenType = new Dictionary<ScreenType, Dictionary<MVScreenPosition, ScreenPositionArrowGroup>>
        {
            { ScreenType.Screen3, ThreeScreenArrowGroupMapForArkUltraWideMiddle }
        };
        #endregion
    }
}
