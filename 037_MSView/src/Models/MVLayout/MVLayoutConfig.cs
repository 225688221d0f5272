/*
 * Collects, as static read-only properties, the file paths to the multi-view layout JSON files and
 * the image resources that the multi-view screens use. Layout paths are built once by joining the
 * application's resource directory with fixed relative names; image paths are resolved through
 * ResourceUtility against one package id. Several paths are then grouped into lists for each
 * layout family and into two lookup tables keyed by ScreenInfo. Static initializers run in the
 * order they are written, so every group that refers to another property has to stay below the
 * properties it reads.
 */
namespace MSView.Models.MVLayout
{
    using System.IO;
    using System.Collections.Generic;
    using Tizen.TV.UIFW.UIConfig;
    using Tizen.TV.Service.CoBA.Common;

    /// <summary>
    /// All members are static and are filled on first use of the class, so an exception in any
    /// initializer makes every member of the class unusable for the rest of the process.
    /// </summary>
    internal class MVLayoutConfig
    {
        /// <summary>
        /// A public static field rather than a getter-only property, so unlike the paths below its
        /// value can be reassigned at run time.
        /// </summary>
        public static string VSComponentStateName = "MVScreen";
        /// <summary>
        /// Read from Tizen.Applications.Application.Current when the class is first touched, so the
        /// running application must be available by then. Every layout path below is built by plain
        /// string concatenation, with no Path.Combine, so the separators come only from the
        /// literals.
        /// </summary>
        public static string BASE_LAYOUT_PATH { get; } = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "Layout/";
        public static string BASE_IMAGE_PATH { get; } = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "Resource/images/";
        /// <summary>
        /// The Sero layouts sit in the "Sero/" subfolder and cover only maximization, one to three
        /// screens, control and PIP, with no four- or five-screen or reverse variant.
        /// </summary>
        public static string ScreenMaximizationSeroLayoutPath { get; } = BASE_LAYOUT_PATH + "Sero/MVLayoutSeroMaximization.json";
        public static string Screen1SeroLayoutPath { get; } = BASE_LAYOUT_PATH + "Sero/MVLayoutSero1Screen.json";
        public static string Screen2SeroLayoutPath { get; } = BASE_LAYOUT_PATH + "Sero/MVLayoutSero2Screen.json";
        public static string Screen3SeroLayoutPath { get; } = BASE_LAYOUT_PATH + "Sero/MVLayoutSero3Screen.json";
        public static string ControlSeroLayoutPath { get; } = BASE_LAYOUT_PATH + "Sero/MVLayoutSeroControl.json";
        public static string PIPSeroLayoutPath { get; } = BASE_LAYOUT_PATH + "Sero/MVLayoutSeroPIP.json";
        /// <summary>
        /// Default layouts lie directly under the layout folder, one file each for one to five
        /// screens, maximization, PIP and control.
        /// </summary>
        public static string Screen1LayoutPath { get; } = BASE_LAYOUT_PATH + "MVLayout1Screen.json";
        public static string Screen2LayoutPath { get; } = BASE_LAYOUT_PATH + "MVLayout2Screen.json";
        public static string Screen3LayoutPath { get; } = BASE_LAYOUT_PATH + "MVLayout3Screen.json";
        public static string Screen4LayoutPath { get; } = BASE_LAYOUT_PATH + "MVLayout4Screen.json";
        public static string Screen5LayoutPath { get; } = BASE_LAYOUT_PATH + "MVLayout5Screen.json";
        public static string ScreenMaximizationLayoutPath { get; } = BASE_LAYOUT_PATH + "MVLayoutMaximization.json";
        public static string PIPLayoutPath { get; } = BASE_LAYOUT_PATH + "MVLayoutPIP.json";
        public static string ControlLayoutPath { get; } = BASE_LAYOUT_PATH + "MVLayoutControl.json";
        /// <summary>
        /// ARK variants mirror the default names inside an "ARK/" subfolder. For example,
        /// Screen2LayoutForArkPath becomes BASE_LAYOUT_PATH + "ARK/MVLayout2Screen.json".
        /// </summary>
        public static string Screen1LayoutForArkPath { get; } = BASE_LAYOUT_PATH + "ARK/MVLayout1Screen.json";
        public static string Screen2LayoutForArkPath { get; } = BASE_LAYOUT_PATH + "ARK/MVLayout2Screen.json";
        public static string Screen3LayoutForArkPath { get; } = BASE_LAYOUT_PATH + "ARK/MVLayout3Screen.json";
        public static string Screen4LayoutForArkPath { get; } = BASE_LAYOUT_PATH + "ARK/MVLayout4Screen.json";
        public static string Screen5LayoutForArkPath { get; } = BASE_LAYOUT_PATH + "ARK/MVLayout5Screen.json";
        public static string ScreenMaximizationLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "ARK/MVLayoutMaximization.json";
        /// <summary>
        /// Sero ARK files nest both folders as "Sero/ARK/", keeping the Sero file names.
        /// </summary>
        public static string Screen1SeroLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "Sero/ARK/MVLayoutSero1Screen.json";
        public static string Screen2SeroLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "Sero/ARK/MVLayoutSero2Screen.json";
        public static string Screen3SeroLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "Sero/ARK/MVLayoutSero3Screen.json";
        /// <summary>
        /// The reverse layouts exist only for three, four and five screens, in both ARK and default
        /// forms.
        /// </summary>
        public static string Screen3ReverseLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "Reverse/ARK/MVLayoutReverse3Screen.json";
        public static string Screen4ReverseLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "Reverse/ARK/MVLayoutReverse4Screen.json";
        public static string Screen5ReverseLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "Reverse/ARK/MVLayoutReverse5Screen.json";
        public static string ScreenMaximizationSeroLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "Sero/ARK/MVLayoutSeroMaximization.json";
        public static string ControlSeroLayoutForArkPath { get; } = BASE_LAYOUT_PATH + "Sero/ARK/MVLayoutSeroControl.json";
        /// <summary>
        /// Only the Sero ultra-wide layouts have ARK counterparts; the default ultra-wide layouts
        /// at the lines further down have none.
        /// </summary>
        public static string UltraWideSeroScreen1LayoutForArkPath { get; } = BASE_LAYOUT_PATH + "UltraWide/Sero/ARK/MVLayoutUltraWideSero1Screen.json";
        public static string UltraWideSeroScreen2LayoutForArkPath { get; } = BASE_LAYOUT_PATH + "UltraWide/Sero/ARK/MVLayoutUltraWideSero2Screen.json";
        public static string UltraWideSeroScreen3LayoutForArkPath { get; } = BASE_LAYOUT_PATH + "UltraWide/Sero/ARK/MVLayoutUltraWideSero3Screen.json";

        /// <summary>
        /// Default reverse layouts use the "Reverse/" folder, and the ARK ones above use
        /// "Reverse/ARK/".
        /// </summary>
        public static string Screen3ReverseLayoutPath { get; } = BASE_LAYOUT_PATH + "Reverse/MVLayoutReverse3Screen.json";
        public static string Screen4ReverseLayoutPath { get; } = BASE_LAYOUT_PATH + "Reverse/MVLayoutReverse4Screen.json";
        public static string Screen5ReverseLayoutPath { get; } = BASE_LAYOUT_PATH + "Reverse/MVLayoutReverse5Screen.json";
        /// <summary>
        /// Ultra-wide layouts cover one to three screens, with a nested "Sero/" folder for the Sero
        /// forms.
        /// </summary>
        public static string UltraWideScreen1LayoutPath { get; } = BASE_LAYOUT_PATH + "UltraWide/MVLayoutUltraWide1Screen.json";
        public static string UltraWideScreen2LayoutPath { get; } = BASE_LAYOUT_PATH + "UltraWide/MVLayoutUltraWide2Screen.json";
        public static string UltraWideScreen3LayoutPath { get; } = BASE_LAYOUT_PATH + "UltraWide/MVLayoutUltraWide3Screen.json";
        public static string UltraWideSeroScreen1LayoutPath { get; } = BASE_LAYOUT_PATH + "UltraWide/Sero/MVLayoutUltraWideSero1Screen.json";
        public static string UltraWideSeroScreen2LayoutPath { get; } = BASE_LAYOUT_PATH + "UltraWide/Sero/MVLayoutUltraWideSero2Screen.json";
        public static string UltraWideSeroScreen3LayoutPath { get; } = BASE_LAYOUT_PATH + "UltraWide/Sero/MVLayoutUltraWideSero3Screen.json";

        /// <summary>
        /// The monitor layouts differ by the numbers 16, 21 and 32 in their file names and are each
        /// paired with a control layout; PIP and the Sero forms have one file each, with no number.
        /// </summary>
        public static string Monitor16Screen2LayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/MVLayoutMonitor16.json";
        public static string Monitor21Screen2LayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/MVLayoutMonitor21.json";
        public static string Monitor32Screen2LayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/MVLayoutMonitor32.json";
        public static string Monitor16ControlLayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/MVLayoutMonitorControl16.json";
        public static string Monitor21ControlLayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/MVLayoutMonitorControl21.json";
        public static string Monitor32ControlLayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/MVLayoutMonitorControl32.json";
        public static string MonitorPIPLayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/MVLayoutMonitorPIP.json";
        public static string MonitorSeroLayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/Sero/MVLayoutMonitorSero.json";
        public static string MonitorSeroControlLayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/Sero/MVLayoutMonitorSeroControl.json";
        public static string MonitorSeroPIPLayoutPath { get; } = BASE_LAYOUT_PATH + "Monitor/Sero/MVLayoutMonitorSeroPIP.json";

        // Screen Changer
        public static string Screen1IconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_1{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        /// <summary>
        /// The extension is chosen once, when the class initializes: .png when
        /// FSSystemProperty.IsTizenLite is true and .svg otherwise. So on a lite system this
        /// resolves "multiview_img_screen_2.png", and on any other system
        /// "multiview_img_screen_2.svg".
        /// </summary>
        public static string Screen2IconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_2{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string Screen3IconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_3{(FSSystemProperty.IsTizenLite? ".png" : ".svg")}");
        public static string Screen4IconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_4{(FSSystemProperty.IsTizenLite? ".png" : ".svg")}");
        public static string Screen5IconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_5{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        /// <summary>
        /// The high-contrast icons add "_highcontrast" before the extension and follow the same
        /// png/svg switch as the plain screen icons.
        /// </summary>
        public static string Screen1HighContrastIconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_1_highcontrast{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string Screen2HighContrastIconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_2_highcontrast{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string Screen3HighContrastIconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_3_highcontrast{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string Screen4HighContrastIconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_4_highcontrast{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string Screen5HighContrastIconPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_screen_5_highcontrast{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");

        /// <summary>
        /// These background names carry a fixed ".9.png" ending and do not follow the lite switch,
        /// so they resolve to the same file on every system.
        /// </summary>
        public static string ScreenFocusedBGPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_bg_screen_f.9.png");
        public static string ScreenFocusedHighContrastBGPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_bg_screen_f_highcontrast.9.png");
        public static string ScreenFocusedTimeoutBGPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_bg_screen_timeout.9.png");
        public static string ScreenFocusedTimeoutHighContrastBGPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_bg_screen_timeout_highcontrast.9.png");
        /// <summary>
        /// The control-mode backgrounds lie in a "control_mode/" subfolder of the resources.
        /// </summary>
        public static string ScreenFocusedControlModeBGPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "control_mode/multiview_img_bg_screen_f_control.9.png");
        public static string ScreenFocusedControlModeHighContrastBGPath { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "control_mode/multiview_img_bg_screen_f_control_highcontrast.9.png");

        /// <summary>
        /// The two notice icons follow the png/svg switch like the screen icons.
        /// </summary>
        public static string NoticeSourceChangeIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_icon_modified_source{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string NoticeResourceConflictIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_icon_screen_error{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");

        /// <summary>
        /// Only the add-screen background follows the png/svg switch; the four guide backgrounds
        /// after it are fixed ".9.png" files in the "add_screen/" subfolder.
        /// </summary>
        public static string DescriptionAddScreenBGImg { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_addscreen_bg{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string DescriptionMobileBGImg { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "add_screen/multiview_img_bg_guide_mobile.9.png");
        public static string DescriptionCameraBGImg { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "add_screen/multiview_img_bg_guide_camera.9.png");
        public static string DescriptionAppSourceBGImg { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "add_screen/multiview_img_bg_guide_others.9.png");
        public static string DescriptionPCBGImg { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "add_screen/multiview_img_bg_guide_pc.9.png");

        /// <summary>
        /// The volume icons and the banner background switch between png and svg, while the two
        /// indicator entries below point to JSON resources with fixed names.
        /// </summary>
        public static string SoundDistributionVolumeImageIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_icon_volume{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string SoundDistributionVolumeDefaultIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_icon_volume_default{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string SoundDistributionVolumePlusIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_icon_volume_plus{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string SoundDistributionVolumeMinusIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_icon_volume_minus{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string SoundDistributionBannerBGImage { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", $"multiview_img_bg_soundbanner{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        public static string SoundDistributionUpperIndicatorJson { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "i_icon_arrow_up.json");
        public static string SoundDistributionLowerIndicatorJson { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "i_icon_arrow_down.json");

        /// <summary>
        /// The gradient backgrounds are fixed ".9.png" files, and the add-view button icon is a
        /// JSON resource.
        /// </summary>
        public static string ContextualMenuBottomBGImg { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_gradation_btm.9.png");
        public static string ContextualMenuTopBGImg { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_gradation_top.9.png");
        public static string AddViewButtonIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_icon_addview.json");

        /// <summary>
        /// These two icons always use ".svg", even when IsTizenLite would pick ".png" for the icons
        /// above.
        /// </summary>
        public static string AddScreenIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_icon_add.svg");
        public static string DeleteScreenIcon { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_icon_delete.svg");
        public static string AddDeleteViewBGImg { get; } = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_add_bg.9.png");

        /// <summary>
        /// Fourteen default layout paths. Each list below is a single shared instance behind a
        /// getter-only property, so the reference cannot be replaced, but an Add or Remove through
        /// it changes what every other reader sees.
        /// </summary>
        public static List<string> LayoutPathList { get; } = new List<string>()
        {
            ScreenMaximizationLayoutPath,
            Screen1LayoutPath,
            Screen2LayoutPath,
            Screen3LayoutPath,
            Screen4LayoutPath,
            Screen5LayoutPath,
            Screen3ReverseLayoutPath,
            Screen4ReverseLayoutPath,
            Screen5ReverseLayoutPath,
            PIPLayoutPath,
            ControlLayoutPath,
            UltraWideScreen1LayoutPath,
            UltraWideScreen2LayoutPath,
            UltraWideScreen3LayoutPath,
        };

        /// <summary>
        /// Follows LayoutPathList position by position. The first nine entries are swapped for
        /// their ARK forms, while the last five (PIP, control and the three ultra-wide layouts)
        /// reuse the default files, since no ARK version of them is declared.
        /// </summary>
        public static List<string> ArkLayoutPathList { get; } = new List<string>()
        {
            ScreenMaximizationLayoutForArkPath,
            Screen1LayoutForArkPath,
            Screen2LayoutForArkPath,
            Screen3LayoutForArkPath,
            Screen4LayoutForArkPath,
            Screen5LayoutForArkPath,
            Screen3ReverseLayoutForArkPath,
            Screen4ReverseLayoutForArkPath,
            Screen5ReverseLayoutForArkPath,
            PIPLayoutPath,
            ControlLayoutPath,
            UltraWideScreen1LayoutPath,
            UltraWideScreen2LayoutPath,
            UltraWideScreen3LayoutPath,
        };

        /// <summary>
        /// Nine Sero paths: maximization, one to three screens, PIP, control, then the three Sero
        /// ultra-wide layouts.
        /// </summary>
        public static List<string> SeroLayoutPathList { get; } = new List<string>()
        {
            ScreenMaximizationSeroLayoutPath,
            Screen1SeroLayoutPath,
            Screen2SeroLayoutPath,
            Screen3SeroLayoutPath,
            PIPSeroLayoutPath,
            ControlSeroLayoutPath,
            UltraWideSeroScreen1LayoutPath,
            UltraWideSeroScreen2LayoutPath,
            UltraWideSeroScreen3LayoutPath
        };

        /// <summary>
        /// Same order as SeroLayoutPathList, with ARK forms in every position except PIP, which
        /// keeps the plain Sero PIP file because no Sero ARK PIP path exists.
        /// </summary>
        public static List<string> SeroArkLayoutPathList { get; } = new List<string>()
        {
            ScreenMaximizationSeroLayoutForArkPath,
            Screen1SeroLayoutForArkPath,
            Screen2SeroLayoutForArkPath,
            Screen3SeroLayoutForArkPath,
            PIPSeroLayoutPath,
            ControlSeroLayoutForArkPath,
            UltraWideSeroScreen1LayoutForArkPath,
            UltraWideSeroScreen2LayoutForArkPath,
            UltraWideSeroScreen3LayoutForArkPath
        };

        /// <summary>
        /// Unlike the other monitor lists, this one also takes the default and the Sero
        /// maximization layouts and the shared monitor PIP layout, giving five entries.
        /// </summary>
        public static List<string> Monitor16LayoutPathList { get; } = new List<string>()
        {
            ScreenMaximizationLayoutPath,
            ScreenMaximizationSeroLayoutPath,
            Monitor16Screen2LayoutPath,
            Monitor16ControlLayoutPath,
            MonitorPIPLayoutPath
        };

        /// <summary>
        /// The 21 and 32 lists each hold just their two-screen layout and their control layout.
        /// </summary>
        public static List<string> Monitor21LayoutPathList { get; } = new List<string>()
        {
            Monitor21Screen2LayoutPath,
            Monitor21ControlLayoutPath
        };

        public static List<string> Monitor32LayoutPathList { get; } = new List<string>()
        {
            Monitor32Screen2LayoutPath,
            Monitor32ControlLayoutPath
        };

        /// <summary>
        /// The monitor Sero list holds the layout, control and PIP files from the "Monitor/Sero/"
        /// folder.
        /// </summary>
        public static List<string> MonitorSeroLayoutPathList { get; } = new List<string>()
        {
            MonitorSeroLayoutPath,
            MonitorSeroControlLayoutPath,
            MonitorSeroPIPLayoutPath
        };

        /// <summary>
        /// Maps ScreenInfo1 to ScreenInfo5 to the plain screen icons. Reading any other key with
        /// the indexer throws KeyNotFoundException, and a repeated key in this initializer would
        /// throw during class initialization.
        /// </summary>
        public static Dictionary<ScreenInfo, string> ScreenDistributionbGuideIconPath { get; } = new Dictionary<ScreenInfo, string>()
        {
            {
                ScreenInfo.ScreenInfo1,
                Screen1IconPath
            },
            {
                ScreenInfo.ScreenInfo2,
                Screen2IconPath
            },
            {
                ScreenInfo.ScreenInfo3,
                Screen3IconPath
            },
            {
                ScreenInfo.ScreenInfo4,
                Screen4IconPath
            },
            {
                ScreenInfo.ScreenInfo5,
                Screen5IconPath
            },
        };

        /// <summary>
        /// Same five keys as the table above but with the high-contrast icons, so both tables must
        /// gain or lose a key together to keep every ScreenInfo resolvable in both modes.
        /// </summary>
        public static Dictionary<ScreenInfo, string> ScreenDistributionbGuideHighContrastIconPath { get; } = new Dictionary<ScreenInfo, string>()
        {
            {
                ScreenInfo.ScreenInfo1,
                Screen1HighContrastIconPath
            },
            {
                ScreenInfo.ScreenInfo2,
                Screen2HighContrastIconPath
            },
            {
                ScreenInfo.ScreenInfo3,
                Screen3HighContrastIconPath
            },
            {
                ScreenInfo.ScreenInfo4,
                Screen4HighContrastIconPath
            },
            {
                ScreenInfo.ScreenInfo5,
                Screen5HighContrastIconPath
            },
        };
    }
}
