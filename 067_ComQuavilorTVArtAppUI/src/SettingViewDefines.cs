/*
 * Holds fixed values shared by the setting views: the unit size of each list tile type, the two
 * title scales used during navigation, and string constants.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal static class SettingViewDefines
    {
        /// <summary>
        /// Most tiles are 8 by 8 units; ShadowTile, MatTile, ConversationTile, TextTile and
        /// CircleBottomTextTile differ in one or both sizes.
        /// </summary>
        public static readonly Dictionary<SettingListHItemViewTypes, UnitSize> ListHItemViewTypeToUnitSize = new Dictionary<SettingListHItemViewTypes, UnitSize>
        {
            { SettingListHItemViewTypes.CircleTile, new UnitSize(8, 8) },
            { SettingListHItemViewTypes.RectangularTile, new UnitSize(8, 8) },
            { SettingListHItemViewTypes.ShadowTile, new UnitSize(13, 8) },
            { SettingListHItemViewTypes.MatTile, new UnitSize(14, 8) },
            { SettingListHItemViewTypes.UserBGTile, new UnitSize(8, 8) },
            { SettingListHItemViewTypes.ConversationTile, new UnitSize(25, 7) },
            { SettingListHItemViewTypes.CircleBottomTextTile, new UnitSize(8, 12) },
            { SettingListHItemViewTypes.TextTile, new UnitSize(23, 8) },
        };

        public static readonly Tizen.NUI.Vector3 TitleCurScale = new Tizen.NUI.Vector3(1, 1, 1);
        /// <summary>
        /// Navigation shrinks the outgoing center title to this 0.75 scale while the incoming one
        /// grows to TitleCurScale.
        /// </summary>
        public static readonly Tizen.NUI.Vector3 TitlePrevScale = new Tizen.NUI.Vector3(0.75f, 0.75f, 1);

        public const string KeyInitFocusComponent = "focus_comp";
        public const string KeyInitFocusItem = "focus_item";
        public const string ValueHowTo = "howto";
    }
}
