/*
 * Layout sizes, weights, colour names and font names for the guide screens, plus a map from remote
 * key groups to tooltip positions. The orientation-dependent weights are properties that call
 * `Utils.IsPortrait()` each time they are read, so they follow the current orientation. The
 * per-layout arrays each hold one entry for each of the `LAYOUT_NUM` layouts.
 * `InitializeKeyPosDef` stores the key-position definition that `MapKeyToPos` later reads. If
 * `MapKeyToPos` runs before that definition is set, it falls back to a fixed Y value.
 */
using Newtonsoft.Json;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.Applications;

namespace com.quavilor.tv.remoteguide
{
    public static class GUIDefine
    {
        // dimensions and positions
        public const string BACKGROUND_COLOR_HIGHCONTRAST = "CC_Basic2100";
        public const string CC_BASIC_1100 = "CC_Basic1100";
        public const string CC_BASIC_180 = "CC_Basic180";
        public const string CC_BASIC_170 = "CC_Basic170";
        public const string CC_BASIC_150 = "CC_Basic150";
        public const string CP_Info_3100 = "CP_Info3100";

        public const int HEADER_HEIGHT = 13;
        public const int LAYOUT_NUM = 5;
        public const int NECK_WIDTH_MAX = 208;
        public const int NECK_WIDTH_MIN = 208;

        public const int INDEX_CONTAINER_WEIGHT_LANDSCAPE = 73;
        public const int INDEX_CONTAINER_WEIGHT_PORTRAIT = 137;
        /// <summary>
        /// Evaluated on every read rather than cached, so after a rotation the next read gives 137
        /// in portrait and 73 in landscape.
        /// </summary>
        public static int INDEX_CONTAINER_WEIGHT => Utils.IsPortrait() ? INDEX_CONTAINER_WEIGHT_PORTRAIT : INDEX_CONTAINER_WEIGHT_LANDSCAPE;

        public const int INDEX_SKIN_PADDING_COL_TOP = 1;
        public const int INDEX_SKIN_GAP_HORIZONTAL = 3;
        public const int INDEX_SKIN_GAP_VERTICAL = 2;
        public const int INDEX_SKIN_COL_BUT_TEXT_HEIGHT = 9;

        public const int SOLAR_CONTAINER_WEIGHT = 64;
        public const int SOLAR_CONTAINER_WEIGHT_PORTRAIT = 133;
        public const int PRE_CONTAINER_WEIGHT = 63;
        public const int PRE_CONTAINER_WEIGHT_PORTRAIT = 133;

        // without padding
        public const int CONTAINER_WEIGHT_LANDSCAPE = 65;
        public const int CONTAINER_WEIGHT_PORTRAIT = 133;
        /// <summary>
        /// Like `INDEX_CONTAINER_WEIGHT`, this is re-evaluated on each access: 133 in portrait, 65
        /// in landscape.
        /// </summary>
        public static int CONTAINER_WEIGHT => Utils.IsPortrait() ? CONTAINER_WEIGHT_PORTRAIT : CONTAINER_WEIGHT_LANDSCAPE;
        public const int TOOLTIP_WIDTH = 42;

        public const int INDEX_COL_NUM = 4;
        public const int INDEX_BUTTON_NUM_PER_COL = 5;
        /// <summary>
        /// Equals `INDEX_COL_NUM` × `INDEX_BUTTON_NUM_PER_COL` (4 × 5 = 20), but it is not computed
        /// from them, so changing either one means updating this by hand.
        /// </summary>
        public const int INDEX_BUTTON_NUM = 20;
        public const int INDEX_CATEGORY_NUM_MAX = 4;
        public const int TOOLTIP_T2C = 8;

        public const int TOOLTIP_SHIFT_X = 31;
        public const int TOOLTIP_SHIFT_Y_SELECT = 14;
        // font families
        public static readonly string TEXT_FONTFAMILY_ONE700 = "QuavilorOneUI_700";
        public static readonly string TEXT_FONTFAMILY_ONE600 = "QuavilorOneUI_600";
        public static readonly string TEXT_FONTFAMILY_ONE500 = "QuavilorOneUI_500";
        public static readonly string TEXT_FONTFAMILY_ONE400 = "QuavilorOneUI_400";
        public static readonly string TEXT_FONTFAMILY_ONE300 = "QuavilorOneUI_300";

        // Layout Weight Arrays
        public static readonly int[] NECK_WEIGHT = new int[LAYOUT_NUM] {41, 39, 32, 42, 42};
        public static readonly int[] TITLE_HEIGHT = new int[LAYOUT_NUM] {18, 18, 18, 18, 18};
        public static readonly int[] SUBTITLE_HEIGHT = new int[LAYOUT_NUM] {13, 21, 14, 10, 24};
        public static readonly int[] GUIDE_HEIGHT = new int[LAYOUT_NUM] {10, 0, 0, 14, 0};

        public static readonly int[] NECK_WEIGHT_PORTRAIT = new int[LAYOUT_NUM] {60, 59, 56, 60, 60};
        public static readonly int[] TITLE_HEIGHT_PORTRAIT = new int[LAYOUT_NUM] {27, 27, 27, 27, 27};
        public static readonly int[] SUBTITLE_HEIGHT_PORTRAIT = new int[LAYOUT_NUM] {18, 32, 29, 18, 33};
        public static readonly int[] GUIDE_HEIGHT_PORTRAIT = new int[LAYOUT_NUM] {15, 0, 0, 15, 0};

        public static readonly UnitSize INDEX_BODY_LAYOUT_SIZE = new UnitSize(56, 73); // for padding below
        public static readonly UnitSize INDEX_BODY_LAYOUT_SIZE_PORTRAIT = new UnitSize(51, 64); // for padding below
        public static readonly UnitSize INDEX_SKIN_LAYOUT_SIZE_MAX = new UnitSize(162, 73);
        public static readonly UnitSize INDEX_SKIN_LAYOUT_SIZE_MIN = new UnitSize(106, 73);
        public static readonly UnitSize INDEX_SKIN_BUTTON_AREA_MAX_SIZE = new UnitSize(157, -1);
        public static readonly UnitSize INDEX_SKIN_BUTTON_AREA_MIN_SIZE = new UnitSize(101, -1);
        public static readonly UnitSize INDEX_SKIN_COL_LAYOUT_MAX_SIZE = new UnitSize(37, 73);
        public static readonly UnitSize INDEX_SKIN_COL_LAYOUT_MIN_SIZE = new UnitSize(23, 73);
        public static readonly UnitSize INDEX_SKIN_COL_CAT_LAYOUT_MAX_SIZE = new UnitSize(37, 15);
        public static readonly UnitSize INDEX_SKIN_COL_BUT_LAYOUT_MAX_SIZE = new UnitSize(37, 58);

        public static readonly UnitSize SOLAR_FRAME_SIZE = new UnitSize(126, 57);

        public static readonly UnitSize PRE_SC_LAYOUT_SIZE = new UnitSize(119, 59);
        public static readonly UnitSize PRE_FRAME_SIZE = new UnitSize(119, 56);

        // without padding
        public static readonly UnitSize BODY_LAYOUT_SIZE = new UnitSize(102, 65);
        public static readonly UnitSize BODY_FRAME_SIZE = new UnitSize(51, 64);
        public static readonly UnitSize SKIN_LAYOUT_SIZE = new UnitSize(116, 65);
        public static readonly UnitSize SKIN_FRAME_SIZE = new UnitSize(98, 56);
        public static readonly UnitSize BUTTON_DEFAULT_SIZE = new UnitSize(49, 9);

        /// <summary>
        /// Both rotations turn about the Z axis, and the right arrow is the left arrow turned 180
        /// degrees. These fields are not `readonly`, so they can be reassigned.
        /// </summary>
        public static Tizen.NUI.Rotation ARROW_LEFT_ROTATION = new Tizen.NUI.Rotation(new Tizen.NUI.Radian(new Tizen.NUI.Degree(0)), Tizen.NUI.Vector3.ZAxis);
        public static Tizen.NUI.Rotation ARROW_RIGHT_ROTATION = new Tizen.NUI.Rotation(new Tizen.NUI.Radian(new Tizen.NUI.Degree(180)), Tizen.NUI.Vector3.ZAxis);

        /// <summary>
        /// Stays null until `InitializeKeyPosDef` receives a non-null definition.
        /// </summary>
        private static KeyPosDef keyPosDefine = null;

        public static void InitializeKeyPosDef(KeyPosDef def)
        {
            // A null argument is logged and ignored, so any previously stored definition stays in
            // use.
            if (def == null)
            {
                Logger.Error("Empty key pos def!");
                return;
            }
            keyPosDefine = def;
        }

        public static void MapKeyToPos(string keyGroup, out int posX, out int posY)
        {
            // X never depends on the key group; only Y is looked up.
            posX = TOOLTIP_SHIFT_X;
            if (keyPosDefine == null)
            {
                Logger.Error("Empty key pos def!");
                // Without a definition, Y is `TOOLTIP_SHIFT_Y_SELECT` + `TOOLTIP_T2C` = 14 + 8 =
                // 22.
                posY = TOOLTIP_SHIFT_Y_SELECT + TOOLTIP_T2C;
                return;
            }

            // Exact, case-sensitive match on five group names.
            switch(keyGroup)
            {
            case "Power": posY = keyPosDefine.Power; break;
            case "SettingVoice": posY = keyPosDefine.SettingVoice; break;
            case "Select": posY = keyPosDefine.Select; break;
            case "HomePlayBack": posY = keyPosDefine.HomePlayBack; break;
            case "VolCh": posY = keyPosDefine.VolCh; break;
            // An unknown group gets 14 here and 22 after the offset below, the same result as
            // having no definition.
            default: Logger.Error("key " + keyGroup + " not found."); posY = TOOLTIP_SHIFT_Y_SELECT; break;
            }

            // The offset is added after every `switch` case. For example, a `Power` value of 30
            // becomes 38.
            posY += TOOLTIP_T2C;
        }
    }
}
