/*
 * Holds shared layout sizes and positions in grid units, image paths, colors and animation timings
 * for the preview cards. It also has two setup helpers: one reads a platform feature flag and one
 * loads a custom color table and registers the presets. Resource paths come from the installed
 * package root, which is looked up lazily on first use and cached. If that lookup throws, a fixed
 * default install path is used instead.
 */
using System;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

using Tizen.Applications;

using Tizen.TV.System;
using Config = Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    public class Globals
    {
        public readonly static string DEFAULT_PACKAGE_PATH = "/opt/usr/apps/com.quavilor.tv.digitalbutler-app";

        /// <summary>
        /// The card is 34 by 21 units. Each UnitSize and UnitPosition is built from the int fields
        /// once, during type initialization, so changing a public int field later does not change
        /// the matching size or position.
        /// </summary>
        public static int  F_CARD_W = 34;
        public static int  F_CARD_H = 21;
        public static UnitSize F_CARD_SIZE = new UnitSize( F_CARD_W , F_CARD_H );

        public static int F_ICON_W = 7;
        public static int F_ICON_H = 7;
        public static UnitSize F_ICON_SIZE = new UnitSize(F_ICON_W, F_ICON_H);
        /// <summary>
        /// Places the icon 2 units in from the card's top-left corner.
        /// </summary>
        public static int F_ICON_X = 2;
        public static int F_ICON_Y = 2;
        public static UnitPosition F_ICON_POSITION = new UnitPosition(F_ICON_X, F_ICON_Y);

        public static int F_ACTION_AREA_W = 22;
        public static int F_ACTION_AREA_H = 7;
        public static UnitSize F_ACTION_AREA_SIZE = new UnitSize(F_ACTION_AREA_W, F_ACTION_AREA_H);

        public static int F_MAINTEXT_W = 29;
        public static int F_MAINTEXT_H = 4;
        public static UnitSize F_MAINTEXT_SIZE = new UnitSize(F_MAINTEXT_W, F_MAINTEXT_H);
        /// <summary>
        /// The main text starts at y 9 and is 4 units high, so it ends at 13, exactly where the
        /// subtext begins. At x 3 with width 29 it ends at 32, inside the 34-unit card.
        /// </summary>
        public static int F_MAINTEXT_X = 3;
        public static int F_MAINTEXT_Y = 9;
        public static UnitPosition F_MAINTEXT_POSITION = new UnitPosition(F_MAINTEXT_X, F_MAINTEXT_Y);

        public static int F_SUBTEXT_W = 29;
        public static int F_SUBTEXT_H = 4;
        public static UnitSize F_SUBTEXT_SIZE = new UnitSize(F_SUBTEXT_W, F_SUBTEXT_H);
        public static int F_SUBTEXT_X = 3;
        public static int F_SUBTEXT_Y = 13;
        public static UnitPosition F_SUBTEXT_POSITION = new UnitPosition(F_SUBTEXT_X, F_SUBTEXT_Y);

        public static int F_ACTION_ICON_W = 6;
        public static int F_ACTION_ICON_H = 6;
        public static UnitSize F_ACTION_ICON_SIZE = new UnitSize(F_ACTION_ICON_W, F_ACTION_ICON_H);
        /// <summary>
        /// The action icon starts at x 26 and is 6 units wide, so it ends at 32, leaving the same
        /// 2-unit right margin as the 2-unit left inset.
        /// </summary>
        public static int F_ACTION_ICON_X = 26;
        public static int F_ACTION_ICON_Y = 2;
        public static UnitPosition F_ACTION_ICON_POSITION = new UnitPosition(F_ACTION_ICON_X, F_ACTION_ICON_Y);

        public static int F_DISCONNECT_ICON_W = 4;
        public static int F_DISCONNECT_ICON_H = 4;
        public static UnitSize F_DISCONNECT_ICON_SIZE = new UnitSize(F_DISCONNECT_ICON_W, F_DISCONNECT_ICON_H);
        /// <summary>
        /// The disconnect icon starts at x 28 and is 4 units wide, so it also ends at 32 and lines
        /// up with the action icon's right edge.
        /// </summary>
        public static int F_DISCONNECT_ICON_X = 28;
        public static int F_DISCONNECT_ICON_Y = 2;
        public static UnitPosition F_DISCONNECT_ICON_POSITION = new UnitPosition(F_DISCONNECT_ICON_X, F_DISCONNECT_ICON_Y);

        /// <summary>
        /// The place icon reuses the disconnect icon's size and position, so the two occupy the
        /// same spot.
        /// </summary>
        public static UnitSize F_PLACE_ICON_SIZE = new UnitSize(F_DISCONNECT_ICON_W, F_DISCONNECT_ICON_H);
        public static UnitPosition F_PLACE_ICON_POSITION = new UnitPosition(F_DISCONNECT_ICON_X, F_DISCONNECT_ICON_Y);


        public static UnitSize F_CAMERA_FOCUS_CARD_SIZE = new UnitSize(41, 23);
        public static UnitSize F_CAMERA_FOCUS_THUMBNAIL_SIZE = new UnitSize(39, 21);
        public static UnitSize F_CAMERA_NAME_TITLE_SIZE = new UnitSize(33, 5);
        public static UnitSize F_CAMERA_STATE_TITLE_SIZE = new UnitSize(33, 5);
        public static UnitSize F_LOADING_XSMALL_SIZE = new UnitSize(4, 4);
        public static UnitSize F_LOADING_SMALL_SIZE = new UnitSize(7, 7);
        public static UnitSize F_LOADING_MEDIUM_SIZE = new UnitSize(10, 10);
        public static UnitSize F_LOADING_LARGE_SIZE = new UnitSize(13, 13);

        public static int F_CAMERA_FULLSCREEN_CARD_WIDTH = 169;
        public static int F_CAMERA_FULLSCREEN_CARD_HEIGHT = 95;
        public static UnitSize F_CAMERA_FULLSCREEN_CARD_SIZE = new UnitSize(F_CAMERA_FULLSCREEN_CARD_WIDTH, F_CAMERA_FULLSCREEN_CARD_HEIGHT);
        /// <summary>
        /// The snap variant is one unit shorter than the regular full-screen card (94 instead of
        /// 95) and has the same width.
        /// </summary>
        public static int F_CAMERA_FULLSCREEN_CARD_HEIGHT_SNAP = 94;
        public static UnitSize F_CAMERA_FULLSCREEN_SNAP_CARD_SIZE = new UnitSize(F_CAMERA_FULLSCREEN_CARD_WIDTH, F_CAMERA_FULLSCREEN_CARD_HEIGHT_SNAP);

        /// <summary>
        /// The title spans the full width of the full-screen card and is 9 units high.
        /// </summary>
        public static UnitSize F_CAMERA_FULLSCREEN_CARD_TITLE_SIZE = new UnitSize(F_CAMERA_FULLSCREEN_CARD_WIDTH, 9);

        /// <summary>
        /// Guards CreateSmartThingsColorChip: the table is loaded and the presets registered only
        /// while this is false.
        /// </summary>
        private static bool colorChipTag = false;

        /// <summary>
        /// These are used as CLASS_ID by the device and scene view plugins, which Factory registers
        /// under these keys.
        /// </summary>
        public static string ModeClassId = "DBScene";
        public static string DeviceClassId = "DBDevice";
        public static readonly String ST_SERVICE_UP = "db/digitalbutler/noti_cnt";
        public static readonly String PACKAGE_ID = "com.quavilor.tv.digitalbutler-app";
        private static String basePath = null;
        /// <summary>
        /// On success the package root plus the shared resource folder is cached. On failure
        /// basePath stays null, so every later read tries the lookup again and logs another error.
        /// </summary>
        private static String BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    try
                    {
                        basePath = PackageManager.GetPackage(PACKAGE_ID).RootPath + "/shared/res/";
                        PreviewLogger.Info("[" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");

                    }
                    catch (Exception e)
                    {
                        PreviewLogger.Error("exception " + e );
                        return DEFAULT_PACKAGE_PATH + "/shared/res/";
                    }
                }
                return basePath;
            }
        }

        /// <summary>
        /// This is evaluated once during type initialization, so the first access to any Globals
        /// static triggers the package lookup. It must stay declared after basePath; otherwise
        /// basePath's null initializer would run later and discard the cached value.
        /// </summary>
        public static readonly string resourcePath = BASE_PATH + "/Resource";


        /// <summary>
        /// Reads a custom platform boolean. Any exception is logged and treated as unsupported,
        /// which makes Factory register no plugins.
        /// </summary>
        public static bool CheckDigitalButlerSupport()
        {
            try
            {
                return Config.system_info.GetCustomBoolean("com.quavilor/featureconf/digitalbutler.support");
            }
            catch(Exception e)
            {
                PreviewLogger.Error("message : " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Unlike resourcePath, these paths are rebuilt from BASE_PATH on every read.
        /// </summary>
        public static string CAMERA_SNAPSHOT_MASK_IMG { get { return BASE_PATH + "/image_internal/BasicIcons/camera_snapshot_mask.png";} }
        public static string CAMERA_SNAPSHOT_DEFAULT { get { return BASE_PATH + "/image_internal/BasicIcons/no_snapshot.jpg";} }
        public static string CAMERAL_ERROR_ICON { get { return BASE_PATH + "/image_internal/actionIcon/st_icon_camera_error.svg";} }
        public static string ACTION_BG_ICON { get { return BASE_PATH + "/image_internal/actionIcon/st_icon_action_bg.svg";} }
        public static string CAMERA_SNAPSHOT_SHADOW { get { return BASE_PATH + "/image_internal/BasicIcons/st_img_camera_shadow.9.png";} }
        public static string CAMERA_VIDEO_DEFAULT_BACKGROUND { get { return BASE_PATH + "/image_internal/BasicIcons/CameraFullScreenBG.png"; } }
        public static string DIVIDER_IMAGE_RES { get { return BASE_PATH + "/image_internal/BasicIcons/st_card_divider.svg"; } }

        /// <summary>
        /// Opacity is kept in a separate float rather than packed into these color values.
        /// </summary>
        public readonly static uint DEVICE_NAME_FONT_COLOR_FOCUSED = 0x000000;
        public readonly static float DEVICE_NAME_FONT_OPACITY_FOCUSED = 1.0f;
        public readonly static uint DEVICE_NAME_FONT_COLOR_NORMAL = 0xFFFFFF;
        public readonly static float DEVICE_NAME_FONT_OPACITY_NORMAL = 1.0f;

        public readonly static uint DEVICE_STATUS_FONT_COLOR = 0x7A867A;
        public readonly static float DEVICE_STATUS_FONT_OPACITY = 1.0f;

        public static readonly int SCALE_ANIMATION_DURATION = 300;

        /// <summary>
        /// Ceiling on whole-number floats gives 167 and 417, so the combined duration is 584.
        /// </summary>
        public static readonly int FEEDBACK_ANIMATION_DURATION_PRESS = (int)Math.Ceiling(167.0f);
        public static readonly int FEEDBACK_ANIMATION_DURATION_RELEASE = (int)Math.Ceiling(417.0f);
        public static readonly int FEEDBACK_ANIMATION_DURATION = FEEDBACK_ANIMATION_DURATION_PRESS + FEEDBACK_ANIMATION_DURATION_RELEASE;

        /// <summary>
        /// A complex device card is 40 units wide and its height ranges from 22 to 59 units.
        /// </summary>
        public readonly static UnitSize COMPLEX_DEVICE_CARD_MAX_SIZE = new UnitSize(40, 59);
        public readonly static UnitSize COMPLEX_DEVICE_CARD_MIN_SIZE = new UnitSize(40, 22);
        public readonly static UnitSize COMPLEX_DEVICE_ITEM_SIZE = new UnitSize(35, 10);
        public static readonly UnitSize COMPLEX_DEVICE_ICON_SIZE = new UnitSize(6, 6);
        public readonly static int COMPLEX_ICON_WIDTH = 6;
        public readonly static int COMPLEX_ICON_HEIGHT = 6;
        public static readonly UnitSize COMPLEX_ACTION_DIVIDER_SIZE = new UnitSize(1, 2);
        public readonly static int COMPLEX_TEXT_LINE_HEIGHT = 4;

        /// <summary>
        /// The color table path here is a fixed string and is not built from BASE_PATH. The table
        /// is loaded before the presets are registered.
        /// </summary>
        public static void CreateSmartThingsColorChip()
        {
            if(colorChipTag == false)
            {
                string path = "/opt/usr/apps/com.quavilor.tv.digitalbutler-app/shared/res/smartthings_custom_colortable.json";
                ColorChipTable.Instance.UpdateColorChipTable(path);
                ColorPresetManager.RegisterColorPreset("CP_Smartthings_PlaneCard", new CCSmartThings());
                ColorPresetManager.RegisterColorPreset("CP_Smartthings_Info2100", new CCSmartThings2100Info());
            }
        }

        /// <summary>
        /// Joins the name onto resourcePath with a slash, so "a.png" becomes resourcePath +
        /// "/a.png". The name is not checked for null or empty.
        /// </summary>
        public static string GetImageResourcePath(string fileName)
        {
            return resourcePath + "/"+ fileName;
        }


    }//end of class Globals
}
