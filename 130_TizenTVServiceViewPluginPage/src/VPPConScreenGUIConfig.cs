/*
 * Gathers the shared layout, style, animation and asset settings for the view plugin's pages as
 * static members of VPGUIConfig, together with small data holders for commands, banner tiles,
 * content, layers and sections. Device-dependent values come from system properties, a file check
 * or the window on first read and are cached in nullable statics; only the window size can be
 * re-read, through ResetWindowSize. Sizes such as widths, heights, gaps and paddings are in window
 * units, since WINDOW_WIDTH and WINDOW_HEIGHT come from TVWindow.GetWindowUnitSize. LayerDetail
 * and SectionDetail take their initial values from the DEFAULT_* members here, so changing a
 * default changes every object created afterwards.
 */
using System.Collections.Generic;
using System.IO;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class VPGUIConfig
    {
        /// <summary>
        /// Null means the marker file has not been checked yet. After the first read the answer is
        /// cached, and nothing in this class clears it, so a file created or removed later has no
        /// effect on the flag.
        /// </summary>
        private static bool? show_image_size = null;
        public static bool SHOW_IMAGE_SIZE_FLAG
        {
            get
            {
                if (show_image_size is null)
                {
                    show_image_size = File.Exists("/home/owner/share/showimagesize");
                }
                return (bool)show_image_size;
            }
        }

        /// <summary>
        /// This property has no initializer, so it stays null until some caller assigns it.
        /// </summary>
        public static string WALL_MODE { get; set; }
        public static string MENU_COLORCHIP { get; set; } = "CC_BG4100";

        /// <summary>
        /// WINDOW_WIDTH and WINDOW_HEIGHT share this cache. Whichever is read first fetches the
        /// size from Window.Instance, and both keep returning that size until ResetWindowSize runs
        /// again.
        /// </summary>
        private static UnitSize window_size = null;
        public static int WINDOW_WIDTH
        {
            get
            {
                if(window_size is null)
                {
                    window_size = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
                }
                return window_size.Width;
            }
        }
        public static int WINDOW_HEIGHT
        {
            get
            {
                if(window_size is null)
                {
                    window_size = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
                }
                return window_size.Height;
            }
        }
        /// <summary>
        /// Fetches the size again unconditionally. Call it when the window's unit size may have
        /// changed, because otherwise every width and height derived below keeps using the old
        /// cached values.
        /// </summary>
        public static void ResetWindowSize()
        {
            window_size = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
        }

        /// <summary>
        /// Builds a new UnitSize on each read from the cached width and height.
        /// </summary>
        public static UnitSize WINDOW_SIZE => new UnitSize(WINDOW_WIDTH, WINDOW_HEIGHT);
        /// <summary>
        /// These are aliases of WINDOW_WIDTH and WINDOW_HEIGHT, which are already in units, so they
        /// share the same cache.
        /// </summary>
        public static int WINDOW_UNIT_WIDTH => WINDOW_WIDTH;
        public static int WINDOW_UNIT_HEIGHT => WINDOW_HEIGHT;
        public static int SIDEBAR_FOLDED_WIDTH => 12;
        /// <summary>
        /// The content area is the window width minus the folded sidebar. For example, a window 192
        /// units wide gives 192 - 12 = 180.
        /// </summary>
        public static int CONTENT_WIDTH => WINDOW_WIDTH - SIDEBAR_FOLDED_WIDTH;
        public static int PARTIAL_CONTENT_HEIGHT => 12;

        /// <summary>
        /// The width here matches CONTENT_WIDTH, and the height is the full window height.
        /// </summary>
        public static UnitSize DEFAULT_CONTENT_VIEW_UNITSIZE => new UnitSize(WINDOW_UNIT_WIDTH - SIDEBAR_FOLDED_WIDTH, WINDOW_HEIGHT);

        public static int DEFAULT_TITLE_HEIGHT => 7;
        public static int DEFAULT_CONTENT_HEIGHT => 26;

        /// <summary>
        /// These are the default scales that LayerDetail copies into focused_scale and
        /// selected_scale.
        /// </summary>
        public static float DEFAULT_FOCUSED_SCALE => 1.2f;
        public static float DEFAULT_SELECTED_SCALE => 1.1f;
        public static int DEFAULT_CONTENT_WIDTH => 50;

        /// <summary>
        /// These font weight names and color chip identifiers are stored as plain strings.
        /// LayerDetail and ContentDetail pick them up as their initial style values.
        /// </summary>
        public static string DEFAULT_TITLE_WEIGHT => "QuavilorOneUI_600";
        public static string DEFAULT_TITLE_COLOR_CHIP => "CC_Basic180";
        public static string DEFAULT_LAYER_COLORCHIP => "CC_BG200";

        public static string DEFAULT_SUBTITLE_WEIGHT => "QuavilorOneUI_400";
        public static string DEFAULT_SUBTITLE_COLOR_CHIP => "CC_Basic160";
        public static int DEFAULT_SUBTITLE_FONT_SIZE => 20;
        public static int DEFAULT_SUBTITLE_HEIGHT => 4;
        /// <summary>
        /// These string defaults for layer, title, focus, scroll and description types are matched
        /// by name. They seed the matching LayerDetail properties.
        /// </summary>
        public static string DEFAULT_LAYER_TYPE => "list";
        public static string DEFAULT_TITLE_TYPE => "layer";
        public static int DEFAULT_TITLE_FONT_SIZE => 28;
        public static int DEFAULT_SINGLELAYER_HEIGHT => 43;
        public static string DEFAULT_FOCUS_TYPE => "lastposition";
        public static string DEFAULT_SCROLL_TYPE => "offset";
        public static int DEFAULT_SCROLL_OFFSET => 32;
        public static int DEFAULT_GROUP_GAP => 5;
        public static int DEFAULT_TITLE_GAP => 1;
        public static int DEFAULT_ITEM_GAP => 2;
        public static bool DEFAULT_REMIND_ENABLED => true;
        public static int DEFAULT_LIST_LEFT_PADDING => 10;
        public static bool DEFAULT_TITLE_SHOW_ONLY_FOCUSED => false;
        public static int DEFAULT_LIST_TOP_PADDING => 3;
        public static string DEFAULT_DESCRIPTION_TYPE => "off";
        /// <summary>
        /// The layer height is derived from the title and content heights, so changing either one
        /// changes it too. With the current values it is 3 + 7 + 1 + 26 + 15 = 52.
        /// </summary>
        public static int DEFAULT_LAYER_HEIGHT => (3 + DEFAULT_TITLE_HEIGHT + 1 + DEFAULT_CONTENT_HEIGHT + 15);
        public static int DEFAULT_ONNOW_TILE_WIDTH => 43;
        public static int DEFAULT_ONNOW_TILE_WIDTH_PORTRAIT => 37;

        /// <summary>
        /// Each read calls ResourceUtility.GetResourcePath again inside the same resource package.
        /// The metacritic and divider icons use the png file on Tizen lite and the svg file
        /// otherwise, while the other assets always use a fixed extension.
        /// </summary>
        public static string METACTRIC_ICON => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_icon_list_metacritic." + (FSSystemProperty.IsTizenLite ? "png" : "svg"));
        public static string DIVIDER => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_icon_list_text_divider." + (FSSystemProperty.IsTizenLite ? "png" : "svg"));
        public static string TOPBANNER_BOTTOM_GRADIENT => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_bg_banner_gradient_bottom.png");
        public static string LIGHTING_MEDIA => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_modelighting_media.svg");
        public static string LIGHTING_MEDIA_VERTICAL => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_modelighting_media_vertical.svg");
        public static string LIGHTING_GAME => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_modelighting_game.svg");
        public static string LIGHTING_GAME_VERTICAL => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_modelighting_game_vertical.svg");
        public static string LIGHTING_AMBIENT => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_modelighting_ambient.svg");
        public static string LIGHTING_AMBIENT_VERTICAL => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "home_i_modelighting_ambient_vertical.svg");
        /// <summary>
        /// These caches follow the same pattern as show_image_size. Null means not yet read, and
        /// the first getter call stores the system property for the rest of the process.
        /// </summary>
        private static bool? tizen_lite_flag = null;
        private static bool? oscars_chipset = null;
        private static bool? su2e_chipset = null;
        private static bool? animation_support = null;

        public static bool TIZEN_LITE_FLAG
        {
            get
            {
                if(tizen_lite_flag is null)
                {
                    tizen_lite_flag = FSSystemProperty.IsTizenLite;
                }
                return (bool)tizen_lite_flag;
            }
        }

        public static bool OSCARS_CHIPSET
        {
            get
            {
                // The chipset name must be exactly equal to the literal. The comparison is
                // ordinary string equality, so case and spacing matter.
                if(oscars_chipset is null)
                {
                    oscars_chipset = FSSystemProperty.Chipset == "OSCARS";
                }
                return (bool)oscars_chipset;
            }
        }

        public static bool SU2E_CHIPSET
        {
            get
            {
                if(su2e_chipset is null)
                {
                    su2e_chipset = FSSystemProperty.Chipset == "KANTSU2E";
                }
                return (bool)su2e_chipset;
            }
        }

        /// <summary>
        /// ANIMATION_SUPPORT and PREMIUM_ANIMATION_SUPPORT are cached separately, so each system
        /// property is queried at most once.
        /// </summary>
        public static bool ANIMATION_SUPPORT
        {
            get
            {
                if(animation_support is null)
                {
                    animation_support = FSSystemProperty.IsAnimationSupport;
                }
                return (bool)animation_support;
            }
        }

        /// <summary>
        /// This property is recomputed on every read. The two chipset flags are cached, but
        /// FSSystemProperty.IsLightHome is queried each time.
        /// </summary>
        public static bool LOW_PERF_MODEL => SU2E_CHIPSET || OSCARS_CHIPSET || FSSystemProperty.IsLightHome;
        /// <summary>
        /// The checks run in order: low-performance models get 600, other Tizen lite models get
        /// 400, and everything else gets 200. A model that is both low-performance and Tizen lite
        /// therefore gets 600.
        /// </summary>
        public static uint ONSHOW_INTERVAL => (uint)(LOW_PERF_MODEL ? 600 : (TIZEN_LITE_FLAG ? 400 : 200));

        /// <summary>
        /// Unlike most members here, this flag is plain settable state and starts out false.
        /// </summary>
        public static bool STYLE_ONLY_PREVIEW { get; set; } = false;

        private static bool? premium_animation_support = null;
        public static bool PREMIUM_ANIMATION_SUPPORT
        {
            get
            {
                if(premium_animation_support is null)
                {
                    premium_animation_support = FSSystemProperty.IsPremiumAnimationSupport;
                }
                return (bool)premium_animation_support;
            }
        }

        /// <summary>
        /// This one is a public writable static field, not a computed property. Any assignment to
        /// it changes the value seen by every later reader.
        /// </summary>
        public static int TIZEN_LITE_ANIMATION_DURATION = 16;

        private static bool? frame_portrait_tv_flag = null;
        public static bool FRAME_POTRAIT_TV_FLAG
        {
            get
            {
                if(frame_portrait_tv_flag is null)
                {
                    // The feature is read through a custom boolean system-info key and cached
                    // after the first query, the same way SERO_TV_FLAG is below.
                    frame_portrait_tv_flag = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_portrait_mode_support");
                }
                return (bool)frame_portrait_tv_flag;
            }
        }

        private static bool? sero_tv_flag = null;
        public static bool SERO_TV_FLAG
        {
            get
            {
                if(sero_tv_flag is null)
                {
                    sero_tv_flag = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
                }
                return (bool)sero_tv_flag;
            }
        }

        /// <summary>
        /// Each curve is a cubic Bezier easing defined by two control points. A control-point y
        /// above 1, such as 1.796 here, makes the animated value overshoot its target before it
        /// settles. These are static readonly fields, so every caller shares the same instance.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.0f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC_PRINCIPLE = new AlphaFunction(new Vector2(0.210f, 2), new Vector2(0.540f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.6f), new Vector2(0.0f, 1.15f));
        public static readonly AlphaFunction ALPHAFUNCTION_IN_OUT = new AlphaFunction(new Vector2(0.21f, 1.61f), new Vector2(0.55f, 1.17f));
        public static readonly AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.5f, 0.0f), new Vector2(0.7f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BREATH_IN = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.7f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_OUT = new AlphaFunction(new Vector2(0.19f, 1.0f), new Vector2(0.22f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f ,0.0f), new Vector2(0.15f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_OUT = new AlphaFunction(new Vector2(0.15f, 1.0f), new Vector2(0.35f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_ELASTIC = new AlphaFunction(new Vector2(0.210f, 1.5f), new Vector2(0.540f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_SCROLL_1 = new AlphaFunction(new Vector2(0.5f, 1.0f), new Vector2(0.3f, 1.0f));

        /// <summary>
        /// SCALE_NORMAL is unit scale. SCALE_DISAPPEAR shrinks x and y to 95% and leaves z at 1.
        /// </summary>
        public static readonly Vector3 SCALE_NORMAL = new Vector3(1.0f, 1.0f, 1.0f);
        public static readonly Vector3 SCALE_DISAPPEAR = new Vector3(0.95f, 0.95f, 1.0f);

        /// <summary>
        /// Snaps a requested size up to the nearest available Constant text size step. For example,
        /// 22 gives T24 and 41 gives T42. Any value of 16 or less, including zero and negative
        /// values, gives T16, and anything above 68 gives T72.
        /// </summary>
        public static int GetPointSize(int size)
        {
            if(size <= 16)
            {
                return Constant.T16;
            }
            else if(size <= 20)
            {
                return Constant.T20;
            }
            else if(size <= 24)
            {
                return Constant.T24;
            }
            else if(size <= 28)
            {
                return Constant.T28;
            }
            else if(size <= 32)
            {
                return Constant.T32;
            }
            else if(size <= 36)
            {
                return Constant.T36;
            }
            else if(size <= 40)
            {
                return Constant.T40;
            }
            else if(size <= 42)
            {
                return Constant.T42;
            }
            else if(size <= 44)
            {
                return Constant.T44;
            }
            else if(size <= 48)
            {
                return Constant.T48;
            }
            else if(size <= 52)
            {
                return Constant.T52;
            }
            else if(size <= 56)
            {
                return Constant.T56;
            }
            else if(size <= 60)
            {
                return Constant.T60;
            }
            else if(size <= 64)
            {
                return Constant.T64;
            }
            else if(size <= 68)
            {
                return Constant.T68;
            }
            else
            {
                return Constant.T72;
            }
        }
    }

    /// <summary>
    /// Carries up to two untyped arguments for a command. param2 defaults to null, so receivers
    /// have to cast the fields and allow for a missing second value.
    /// </summary>
    internal class CommandArgs
    {
        internal object param1;
        internal object param2;
        internal CommandArgs(object param1, object param2 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
        }
    }

    /// <summary>
    /// Ties a banner tile's view and view model to its group and item position, so a tile can be
    /// traced back to its slot.
    /// </summary>
    internal class BannerTileViewData
    {
        public int GroupIndex { get; set; }
        public int ItemIndex { get; set; }
        public TileView TileView { get; set; }
        public TileViewModel TileViewModel { get; set; }

        public BannerTileViewData(int group, int item, TileView tileView, TileViewModel tileViewModel)
        {
            GroupIndex = group;
            ItemIndex = item;
            this.TileView = tileView;
            this.TileViewModel = tileViewModel;
        }
    }

    public partial class ContentDetail
    {
        /// <summary>
        /// These are plain data fields with explicit starting values. on_air starts false,
        /// extra_logo_count starts at 0, metacritic_score starts at -1, logo_icon_list and
        /// badge_info start as null, and badge_color_chip has its own chip.
        /// </summary>
        public bool on_air { get; set; } = false;
        public string season { get; set; }
        public string episode { get; set; }
        public string parental_rating { get; set; }
        public string price { get; set; }
        public string ch_name { get; set; }
        public string contents_type { get; set; }
        public string year { get; set; }
        public string ch_num { get; set; }
        public string number_of_seasons { get; set; }
        public string number_of_episodes { get; set; }
        /// <summary>
        /// This list starts as null, not empty, so readers have to check for null before
        /// enumerating it.
        /// </summary>
        public List<string> logo_icon_list { get; set; } = null;
        public bool show_title_logo { get; set; }
        public int extra_logo_count { get; set; } = 0;
        public string content_title { get; set; }
        public string hdr { get; set; }
        public int metacritic_score { get; set; } = -1;
        public string content_description { get; set; }
        public string season_info { get; set; }
        public string badge_info { get; set; } = null;
        public string badge_color_chip { get; set; } = "CC_Point3100";
        // Read by the layer's information block (Description).
        public string discount_info { get; set; }
        public string hdr_logo { get; set; }
        public string imdb_logo { get; set; }
        public string imdb_score { get; set; }
    }

    public partial class LayerDetail
    {
        /// <summary>
        /// The property initializers run on each construction and read the VPGUIConfig defaults at
        /// that moment. layer_height starts at 0 rather than DEFAULT_LAYER_HEIGHT.
        /// </summary>
        public bool group_divider { get; set; } = false;
        public int layer_height { get; set; } = 0;
        public string layer_colorchip { get; set; } = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
        public int content_height { get; set; } = VPGUIConfig.DEFAULT_CONTENT_HEIGHT;
        public int title_height { get; set; } = VPGUIConfig.DEFAULT_TITLE_HEIGHT;
        public string title_color_chip { get; set; } = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
        public int title_font_size { get; set; } = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
        public string title_weight { get; set; } = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
        public string title_type { get; set; } = VPGUIConfig.DEFAULT_TITLE_TYPE;
        public string layer_focus_type { get; set; } = VPGUIConfig.DEFAULT_FOCUS_TYPE;
        public string description_type { get; set; } = VPGUIConfig.DEFAULT_DESCRIPTION_TYPE;
        public string layer_type { get; set; } = VPGUIConfig.DEFAULT_LAYER_TYPE;
        /// <summary>
        /// layer_style is one of the few string values here with its own literal default, "none",
        /// instead of a VPGUIConfig default.
        /// </summary>
        public string layer_style { get; set; } = "none";
        public bool notify_add_group { get; set; } = false;
        public float focused_scale { get; set; } = VPGUIConfig.DEFAULT_FOCUSED_SCALE;
        public float selected_scale { get; set; } = VPGUIConfig.DEFAULT_SELECTED_SCALE;
        public string scroll_type { get; set; } = VPGUIConfig.DEFAULT_SCROLL_TYPE;
        public int scroll_offset { get; set; } = VPGUIConfig.DEFAULT_SCROLL_OFFSET;
        public int group_gap { get; set; } = VPGUIConfig.DEFAULT_GROUP_GAP;
        public int list_top_padding { get; set; } = VPGUIConfig.DEFAULT_LIST_TOP_PADDING;
        public int list_left_padding { get; set; } = VPGUIConfig.DEFAULT_LIST_LEFT_PADDING;
        /// <summary>
        /// The portrait left padding starts with the same default as the landscape one, unlike the
        /// other portrait values further down.
        /// </summary>
        public int portrait_list_left_padding { get; set; } = VPGUIConfig.DEFAULT_LIST_LEFT_PADDING;
        public int title_gap { get; set; } = VPGUIConfig.DEFAULT_TITLE_GAP;
        public int item_gap { get; set; } = VPGUIConfig.DEFAULT_ITEM_GAP;
        public bool remind_enabled { get; set; } = VPGUIConfig.DEFAULT_REMIND_ENABLED;
        public bool title_show_only_focused { get; set; } = VPGUIConfig.DEFAULT_TITLE_SHOW_ONLY_FOCUSED;
        public int subtitle_height { get; set; } = VPGUIConfig.DEFAULT_SUBTITLE_HEIGHT;
        public string subtitle_color_chip { get; set; } = VPGUIConfig.DEFAULT_SUBTITLE_COLOR_CHIP;
        public int subtitle_font_size { get; set; } = VPGUIConfig.DEFAULT_SUBTITLE_FONT_SIZE;
        public string subtitle_weight { get; set; } = VPGUIConfig.DEFAULT_SUBTITLE_WEIGHT;
        public bool urgent_layer { get; set; } = false;
        /// <summary>
        /// The remaining portrait values start at -1, or null for the scroll type, instead of
        /// copying their landscape counterparts. This keeps "never set" distinguishable from any
        /// real size.
        /// </summary>
        public int portrait_item_gap { get; set; } = -1;
        public int portrait_group_gap { get; set; } = -1;
        public int portrait_list_top_padding { get; set; } = -1;
        public int portrait_scroll_offset { get; set; } = -1;
        public int portrait_reduce_top_gap { get; set; } = -1;
        public int portrait_reduce_bottom_gap { get; set; } = -1;
        public string portrait_scroll_type { get; set; } = null;
        /// <summary>
        /// This is a float, so the unset marker is -1f.
        /// </summary>
        public float portrait_focused_scale { get; set; } = -1;
        public int portrait_title_height { get; set; } = -1;
        public int portrait_title_font_size { get; set; } = -1;
        public int portrait_content_height { get; set; } = -1;
        public int portrait_layer_height { get; set; } = -1;
        public int portrait_title_gap { get; set; } = -1;
    }

    /// <summary>
    /// A section's item size starts at the default content height of 26 and the default content
    /// width of 50. Its placeholder background uses its own color preset.
    /// </summary>
    public class SectionDetail
    {
        public string dummy_background_colorpreset { get; set; } = "CP_Plane220";
        public int item_height { get; set; } = VPGUIConfig.DEFAULT_CONTENT_HEIGHT;
        public int item_width { get; set; } = VPGUIConfig.DEFAULT_CONTENT_WIDTH;
    }
}
