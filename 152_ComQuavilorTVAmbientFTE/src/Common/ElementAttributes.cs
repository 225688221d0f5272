using System.Collections.Generic;
using Tizen.NUI;

using Tizen.Applications;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.AmbientFTE.Common
{
    /// <summary>
    /// 각 Element의 속성값을 정의
    /// </summary>
    public static partial class ElementAttributes
    {
        /// <summary>
        /// 기본 Widget 속성값
        /// </summary>
        public class Base
        {
            /// <summary>
            /// String identifiers shared by the common widgets; code that looks up a progress bar
            /// part or a page by these names must use the same spelling, so renaming one here
            /// without updating the matching lookup breaks that lookup.
            /// </summary>
            public class Common
            {
                /// <summary>
                /// Name of the progress bar's background part, drawn beneath the part named by
                /// ProgressBarCurrent.
                /// </summary>
                public const string ProgressBarBG = "Bg";
                public const string ProgressBarCurrent = "Current";
                /// <summary>
                /// The two page identifiers are plain strings, so a typo in a caller compiles fine
                /// and only fails when the page is looked up.
                /// </summary>
                public const string CommonPage = "CommonPage";
                public const string EndingPage = "EndingPage";

                /// <summary>
                /// Mutable static rather than const, so any code can reassign it at run time and
                /// every later reader sees the new value.
                /// </summary>
                public static string packageID = "com.quavilor.tv.ambientfte";

                /// <summary>
                /// FTE Image 리소스경로 전체 페이지 개수
                /// </summary>
                public static int PAGE_COUNT = 6;

                /// <summary>
                /// Returns a fixed absolute device path, independent of the running application's
                /// own resource directory held in Path.Resource.
                /// </summary>
                public static string GetResourcePath()
                {
                    // The trailing slash is part of the contract: callers append a file name
                    // directly, so removing it would join the directory and file name without a
                    // separator.
                    return "/usr/share/resources/image/";
                }
            }
        }

        /// <summary>
        /// 각 UI에서 사용되는 Size 속성값
        /// </summary>
        public class Size
        {
            /// <summary>
            /// Size values for widgets shared by every guide page. Some pairs below hold the same
            /// number (for example DESCRIPTION_HEIGHT and DESCRIPTION_HEIGHT_MAX are both 36), so
            /// growing one of them has no effect on layout unless its partner changes too.
            /// </summary>
            public class Common
            {
                /// <summary>
                /// 타이틀 Width
                /// </summary>
                public const int TITLE_WIDTH = 70;
                /// <summary>
                /// 타이틀이 1Line일 때의 Height
                /// </summary>
                public const int TITLE_HEIGHT_1LINE = 106;
                /// <summary>
                /// 타이틀 Height
                /// </summary>
                public const int TITLE_HEIGHT = 26;
                /// <summary>
                /// 타이틀 Max Height
                /// </summary>
                public const int TITLE_HEIGHT_MAX = 39;

                /// <summary>
                /// 설명 Width
                /// </summary>
                public const int DESCRIPTION_WIDTH = 70;
                /// <summary>
                /// 설명 Height
                /// </summary>
                public const int DESCRIPTION_HEIGHT = 36;
                /// <summary>
                /// 설명 Max Height
                /// </summary>
                public const int DESCRIPTION_HEIGHT_MAX = 36;
                /// <summary>
                /// 확대 시 설명 Height
                /// </summary>
                public const int DESCRIPTION_HEIGHT_ENLARGE = 50;
                /// <summary>
                /// 라인 간 간격
                /// </summary>
                public const int DESCRIPTION_LINE_SPACING = 0;
                /// <summary>
                /// Description과 Title Widget의 갭
                /// </summary>
                public const int DESCRIPTION_OFFSET = 68;

                /// <summary>
                /// 그림 이미지 가로 사이즈
                /// </summary>
                public const int PICTURE_WIDTH = 124;
                /// <summary>
                /// 그림 이미지 세로 사이즈
                /// </summary>
                public const int PICTURE_HEIGHT = 70;
                /// <summary>
                /// 그림자 이미지 가로 사이즈
                /// </summary>
                public const int PICTURE_SHADOW_WIDTH = 1052;
                /// <summary>
                /// Shadow image height, paired with PICTURE_SHADOW_WIDTH above.
                /// </summary>
                public const int PICTURE_SHADOW_HEIGHT = 628;

                /// <summary>
                /// 플레이바 Normal 이미지 가로 사이즈
                /// </summary>
                public const int PLAYBAR_WHITE_WIDTH = 124;
                /// <summary>
                /// Right-to-left variant of the white play bar width; it currently equals
                /// PLAYBAR_WHITE_WIDTH (124), so mirrored layouts get the same bar length.
                /// </summary>
                public const int PLAYBAR_WHITE_WIDTH_RTL = 124;
                /// <summary>
                /// 플레이바 Normal 이미지 세로 사이즈
                /// </summary>
                public const int PLAYBAR_WHITE_HEIGHT = 1;
                /// <summary>
                /// 플레이바 Moving 이미지 가로 사이즈
                /// </summary>
                public const int PLAYBAR_BLUE_WIDTH = 124;
                /// <summary>
                /// 플레이바 Moving 이미지 세로 사이즈
                /// </summary>
                public const int PLAYBAR_BLUE_HEIGHT = 1;
            }

            /// <summary>
            /// Ending Page에서 사용되는 SIZE 정보
            /// </summary>
            public class EndingPage
            {
                /// <summary>
                /// 디스크 페이지 타이틀 Width
                /// </summary>
                public const int TITLE_WIDTH = 199;
                /// <summary>
                /// 디스크 페이지 타이틀 Height
                /// </summary>
                public const int TITLE_HEIGHT = 26;
                /// <summary>
                /// 디스크 페이지 되감기 그림 Width
                /// </summary>
                public const int PICTURE_WIDTH = 32;
                /// <summary>
                /// 디스크 페이지 되감기 그림 Height
                /// </summary>
                public const int PICTURE_HEIGHT = 28;
                /// <summary>
                /// 디스크 페이지 되감기 Description Width
                /// </summary>
                public const int DESCRIPTION_WIDTH = 46;
                /// <summary>
                /// 디스크 페이지 되감기 Description Width
                /// </summary>
                public const int DESCRIPTION_WIDTH_ENLARGE = 46;
                /// <summary>
                /// 디스크 페이지 되감기 Description Height
                /// </summary>
                public const int DESCRIPTION_HEIGHT = 24;
                /// <summary>
                /// 디스크 페이지 되감기 Description Height
                /// </summary>
                public const int DESCRIPTION_HEIGHT_ENLARGE = 24;
                /// <summary>
                /// 디스크 페이지 되감기 버튼 Width
                /// </summary>
                public const int BUTTON_WIDTH = 57;
                /// <summary>
                /// 디스크 페이지 되감기 버튼 Height
                /// </summary>
                public const int BUTTON_HEIGHT = 9;
                /// <summary>
                /// Four disc offsets on the ending page, decreasing from 78 to 0. Keeping them in
                /// descending order keeps the discs stepped in a consistent direction.
                /// </summary>
                public const int DISC_OFFSET_1 = 78;
                public const int DISC_OFFSET_2 = 50;
                public const int DISC_OFFSET_3 = 21;
                public const int DISC_OFFSET_4 = 0;
            }

            /// <summary>
            /// Art Page에서 사용되는 SIZE 정보
            /// </summary>
            public class ArtPage
            {
                /// <summary>
                /// 1_3_1 Layout Width
                /// </summary>
                public const int LAYOUT_1_3_1_WIDTH = 106;
                /// <summary>
                /// Upper bound for the 1_3_1 layout width; the normal width of 106 must stay at or
                /// below this value of 119.
                /// </summary>
                public const int LAYOUT_1_3_1_WIDTH_MAX = 119;
                /// <summary>
                /// 1_3_1 Layout Height
                /// </summary>
                public const int LAYOUT_1_3_1_HEIGHT = 88;
                /// <summary>
                /// 1_3_1 Layout Height Min
                /// </summary>
                public const int LAYOUT_1_3_1_HEIGHT_MIN = 83;
                /// <summary>
                /// 1_3_2 Layout Width
                /// </summary>
                public const int LAYOUT_1_3_2_WIDTH = 113;
                /// <summary>
                /// Upper bound for the 1_3_2 layout width, the same 119 as LAYOUT_1_3_1_WIDTH_MAX;
                /// the normal width is 113.
                /// </summary>
                public const int LAYOUT_1_3_2_WIDTH_MAX = 119;
                /// <summary>
                /// 1_3_2 Layout Height
                /// </summary>
                public const int LAYOUT_1_3_2_HEIGHT = 88;
                /// <summary>
                /// 1_3_2 Layout Height Min
                /// </summary>
                public const int LAYOUT_1_3_2_HEIGHT_MIN = 83;
                /// <summary>
                /// 1_3_1_1 Widget Width
                /// </summary>
                public const int LAYOUT_1_3_1_1_WIDTH = 90;
                /// <summary>
                /// 1_3_1_1 Widget Height
                /// </summary>
                public const int LAYOUT_1_3_1_1_HEIGHT = 7;
                /// <summary>
                /// 1_3_1_2 Widget Width
                /// </summary>
                public const int LAYOUT_1_3_1_2_WIDTH = 90;
                /// <summary>
                /// 1_3_1_2 Widget Height
                /// </summary>
                public const int LAYOUT_1_3_1_2_HEIGHT = 22;
                /// <summary>
                /// 1_3_1_3 Widget Width
                /// </summary>
                public const int LAYOUT_1_3_1_3_WIDTH = 90;
                /// <summary>
                /// 1_3_1_3 Widget Height
                /// </summary>
                public const int LAYOUT_1_3_1_3_HEIGHT = 54;
                /// <summary>
                /// 비디오 영역의 Width
                /// </summary>
                public const int VIDEO_WITH = 91;
                /// <summary>
                /// 비디오 영역의 Height
                /// </summary>
                public const int VIDEO_HEIGHT = 55;
            }

            /// <summary>
            /// Toast Popup에서 사용되는 Size 정보
            /// </summary>
            public class ToastPopup
            {
                /// <summary>
                /// 토스트 팝업창의 Width
                /// </summary>
                public const int POPUP_WIDTH = 244;
                /// <summary>
                /// 토스트 팝업창의 Height
                /// </summary>
                public const int POPUP_HEIGHT = 96;
            }
        }

        /// <summary>
        /// Animation 관련 요소의 속성 값
        /// </summary>
        public class Animation
        {
            /// <summary>
            /// Cubic Bezier easing curves, each given by two control points with the start fixed at
            /// (0,0) and the end at (1,1). These are static readonly NUI objects, so every
            /// animation that uses one shares the same instance.
            /// </summary>
            public static readonly AlphaFunction SIN_IN_OUT_70 = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.3f, 1));
            /// <summary>
            /// Control points at (0.3,0) and (0.7,1) give a curve that is symmetric around its
            /// midpoint.
            /// </summary>
            public static readonly AlphaFunction AIRY = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.7f, 1));
            /// <summary>
            /// The first control point's y value of 2.0 lies outside 0..1, so the animated value
            /// overshoots its target before settling back. Animations using this curve must
            /// tolerate values past the end point.
            /// </summary>
            public static readonly AlphaFunction ELASTIC = new AlphaFunction(new Vector2(0.21f, 2.0f), new Vector2(0.14f, 1));
            /// <summary>
            /// The second control point at x 0.15 makes the curve rise steeply early, then settle
            /// gently into the end.
            /// </summary>
            public static readonly AlphaFunction BASIC = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1));
        }

        /// <summary>
        /// 폰트 관련 속성 값
        /// </summary>
        public class Font
        {
            /// <summary>
            ///  모든 페이지에서 사용되는 TextView의 폰트 속성 값
            /// </summary>
            public class Common
            {
                /// <summary>
                /// 타이틀 폰트 사이즈
                /// </summary>
                public const int TITLE_SIZE = 80;
                /// <summary>
                /// 설명 폰트 사이즈
                /// </summary>
                public const int DESCRIPTION_SIZE = 28;
                /// <summary>
                /// 확대 시 설명 폰트 사이즈
                /// </summary>
                public const int DESCRIPTION_SIZE_ENLARGE = 34;
                /// <summary>
                /// 타이틀 폰트 색상
                /// </summary>
                public static readonly Color TITLE_COLOR = Utility.Hex2Color(0x000000, 1.0f);

                /// <summary>
                /// High-contrast title colour, the inverse of TITLE_COLOR, used when the
                /// high-contrast accessibility setting is on.
                /// </summary>
                public static readonly Color TITLE_COLOR_HC = Utility.Hex2Color(0xffffff, 1.0f);
                /// <summary>
                /// 타이틀 폰트
                /// </summary>
                public static readonly string TITLE_FONT = "QuavilorOneUI_700";
                /// <summary>
                /// 설명 폰트 색상
                /// </summary>
                public static readonly Color DESCRIPTION_COLOR = Utility.Hex2Color(0x000000, 1.0f);

                /// <summary>
                /// High-contrast description colour, inverted in the same way as TITLE_COLOR_HC.
                /// </summary>
                public static readonly Color DESCRIPTION_COLOR_HC = Utility.Hex2Color(0xffffff, 1.0f);
                /// <summary>
                /// 설명 폰트
                /// </summary>
                public static readonly string DESCRIPTION_FONT = "QuavilorOneUI_400";
            }

            /// <summary>
            /// Ending Page에서 사용되는 폰트 값
            /// </summary>
            public class EndingPage
            {
                /// <summary>
                /// 타이틀 폰트 사이즈
                /// </summary>
                public const int TITLE_SIZE = 80;
                /// <summary>
                /// 설명 폰트 사이즈
                /// </summary>
                public const int DESCRIPTION_SIZE = 28;
                /// <summary>
                /// Smaller description sizes for the ending page. The ratios line up across modes:
                /// 22 is about 79% of the normal 28, and 27 is about 79% of the enlarged 34, so the
                /// reduced size shrinks text by the same proportion whether or not enlargement is
                /// on.
                /// </summary>
                public const int DESCRIPTION_SIZE_REDUCED = 22;
                public const int DESCRIPTION_SIZE_ENLARGE = 34;
                public const int DESCRIPTION_SIZE_ENLARGE_REDUCED = 27;


                /// <summary>
                /// 설명 폰트 색상
                /// </summary>
                public static readonly Color DESCRIPTION_COLOR = Utility.Hex2Color(0x000000, 1.0f);

                /// <summary>
                /// High-contrast counterpart of the ending page description colour.
                /// </summary>
                public static readonly Color DESCRIPTION_COLOR_HC = Utility.Hex2Color(0xffffff, 1.0f);
                /// <summary>
                /// 설명 폰트
                /// </summary>
                public static readonly string DESCRIPTION_FONT = "QuavilorOneUI_700";
            }
        }

        /// <summary>
        /// 페이지에서 사용되는 추가적인 정보
        /// </summary>
        public class PageInfo
        {
            /// <summary>
            /// Welcome Page의 정보
            /// </summary>
            public class WelcomePage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 5;
            }

            /// <summary>
            /// Throughout Page의 정보
            /// </summary>
            public class ThroughoutPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 3;

            }

            /// <summary>
            /// Relaxing Page의 정보
            /// </summary>
            public class RelaxingPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 5;
            }

            /// <summary>
            /// Special Day Page의 정보
            /// </summary>
            public class SpecialDayPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 3;
            }

            /// <summary>
            /// Vibe Page의 정보
            /// </summary>
            public class VibePage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 2;
            }

            /// <summary>
            /// Ending Page의 정보
            /// </summary>
            public class EndingPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 4;
            }

            /// <summary>
            /// Image counts for the art, NFT and Luxo page sets. Each count must match the number
            /// of image files that page loads, otherwise an index runs past the available images or
            /// some images never appear.
            /// </summary>
            public class ArtFirstPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 3;
            }

            public class ArtSecondPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 5;
            }

            public class ArtThirdPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 4;
            }

            public class ArtFourthPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 2;
            }

            public class NFTFirstPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 1;
            }

            public class NFTSecondPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 1;
            }

            public class NFTThirdPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 1;
            }

            public class LuxoFirstPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 2;
            }

            public class LuxoSecondPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 2;
            }

            public class LuxoThirdPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 4;
            }

            public class LuxoFourthPage
            {
                /// <summary>
                /// 이미지의 개수
                /// </summary>
                public const int PICTURE_NUM = 5;
            }
        }

        /// <summary>
        /// Key names compared against the key string a key event reports. Some entries share the
        /// same string: SOURCE and DISPLAY are both XF86Display, E_MANUAL and EMANUAL are both
        /// XF86EManual, and RECORD and AUDIORECORD are both XF86AudioRecord. A switch cannot list
        /// two such constants as separate cases.
        /// </summary>
        public class Key
        {
            /// <summary>
            /// 방향버튼 - 상
            /// </summary>
            public const string UP = "Up";
            /// <summary>
            /// 방향버튼 - 하
            /// </summary>
            public const string DOWN = "Down";
            /// <summary>
            /// 방향버튼 - 좌
            /// </summary>
            public const string LEFT = "Left";
            /// <summary>
            /// 방향버튼 - 우
            /// </summary>
            public const string RIGHT = "Right";
            /// <summary>
            /// 방향버튼 - Enter
            /// </summary>
            public const string ENTER = "Return";
            /// <summary>
            /// 전용버튼 - Exit
            /// </summary>
            public const string EXIT = "XF86Exit";
            /// <summary>
            /// 일반버튼 - Return
            /// </summary>
            public const string RETURN = "XF86Back";
            /// <summary>
            /// 전용버튼 - Power
            /// </summary>
            public const string POWER = "XF86PowerOff";
            /// <summary>
            /// 전용버튼 - Menu
            /// </summary>
            public const string MENU = "XF86SysMenu";
            /// <summary>
            /// 전용버튼 - Home
            /// </summary>
            public const string SMARTHUB = "XF86Home";
            /// <summary>
            /// 전용버튼 - Source
            /// </summary>
            public const string SOURCE = "XF86Display";
            /// <summary>
            /// 전용버튼 - Guide
            /// </summary>
            public const string GUIDE = "XF86ChannelGuide";
            /// <summary>
            /// 전용버튼 - Channel List
            /// </summary>
            public const string CHLIST = "XF86ChannelList";
            /// <summary>
            /// 전용버튼 - Info
            /// </summary>
            public const string INFO = "XF86Info";
            /// <summary>
            /// 전용버튼 - E-Manual
            /// </summary>
            public const string E_MANUAL = "XF86EManual";
            /// <summary>
            /// 전용버튼 - P_Size
            /// </summary>
            public const string P_SIZE = "XF86PictureSize";
            /// <summary>
            /// 전용버튼 - P_Mode
            /// </summary>
            public const string P_MODE = "XF86PictureMode";
            /// <summary>
            /// 전용버튼 - Accessibility
            /// </summary>
            public const string ACCESSIBILITY = "XF86Caption";
            /// <summary>
            /// 전용버튼 - Soccer
            /// </summary>
            public const string SOCCER = "XF86SoccerMode";
            /// <summary>
            /// 전용버튼 - Keypad
            /// </summary>
            public const string KEYPAD = "XF86More";
            /// <summary>
            /// 전용버튼 - Record
            /// </summary>
            public const string RECORD = "XF86AudioRecord";
            /// <summary>
            /// 전용버튼 - TTX/MIX
            /// </summary>
            public const string TTXMIX = "XF86TTXMIX";
            /// <summary>
            /// 전용버튼 - Pre-Ch
            /// </summary>
            public const string PRE_CH = "XF86PreviousChannel";
            /// <summary>
            /// 전용버튼 - CH Up
            /// </summary>
            public const string CH_UP = "XF86RaiseChannel";
            /// <summary>
            /// 전용버튼 - CH Down
            /// </summary>
            public const string CH_DOWN = "XF86LowerChannel";
            /// <summary>
            /// 숫자버튼 - 0
            /// </summary>
            public const string NUM_0 = "0";
            /// <summary>
            /// 숫자버튼 - 1
            /// </summary>
            public const string NUM_1 = "1";
            /// <summary>
            /// 숫자버튼 - 2
            /// </summary>
            public const string NUM_2 = "2";
            /// <summary>
            /// 숫자버튼 - 3
            /// </summary>
            public const string NUM_3 = "3";
            /// <summary>
            /// 숫자버튼 - 4
            /// </summary>
            public const string NUM_4 = "4";
            /// <summary>
            /// 숫자버튼 - 5
            /// </summary>
            public const string NUM_5 = "5";
            /// <summary>
            /// 숫자버튼 - 6
            /// </summary>
            public const string NUM_6 = "6";
            /// <summary>
            /// 숫자버튼 - 7
            /// </summary>
            public const string NUM_7 = "7";
            /// <summary>
            /// 숫자버튼 - 8
            /// </summary>
            public const string NUM_8 = "8";
            /// <summary>
            /// 숫자버튼 - 9
            /// </summary>
            public const string NUM_9 = "9";
            /// <summary>
            /// 숫자버튼 - -(minus)
            /// </summary>
            public const string MINUS = "minus";
            /// <summary>
            /// 패널버튼 - Enter
            /// </summary>
            public const string PANEL_ENTER = "XF86PanelEnter";
            /// <summary>
            /// 컬러버튼 - A(Red)
            /// </summary>
            public const string OPTION_RED = "XF86Red";
            /// <summary>
            /// 컬러버튼 - B(Green)
            /// </summary>
            public const string OPTION_GREEN = "XF86Green";
            /// <summary>
            /// 컬러버튼 - C(Yellow)
            /// </summary>
            public const string OPTION_YELLOW = "XF86Yellow";
            /// <summary>
            /// 컬러버튼 - D(Blue)
            /// </summary>
            public const string OPTION_BLUE = "XF86Blue";
            /// <summary>
            /// 전용버튼 - Ambient
            /// </summary>
            public const string AMBIENT = "XF86Ambient";
            /// <summary>
            /// 전용버튼 - Playback
            /// </summary>
            public const string PLAY_BACK = "XF86PlayBack";
            /// <summary>
            /// 전용버튼 - Display
            /// </summary>
            public const string DISPLAY = "XF86Display";
            /// <summary>
            /// 전용버튼 - Hdmi
            /// </summary>
            public const string HDMI = "XF86Hdmi";
            /// <summary>
            /// 전용버튼 - Search
            /// </summary>
            public const string SEARCH = "XF86Search";
            /// <summary>
            /// 전용버튼 - SimpleMenu(Tools)
            /// </summary>
            public const string TOOLS = "XF86SimpleMenu";
            /// <summary>
            /// 전용버튼 - PIP
            /// </summary>
            public const string PIP = "XF86PIP";
            /// <summary>
            /// 전용버튼 - MTS
            /// </summary>
            public const string MTS = "XF86MTS";
            /// <summary>
            /// 전용버튼 - SRS
            /// </summary>
            public const string SRS = "XF86SRSSXT";
            /// <summary>
            /// 전용버튼 - USBHub(USB)
            /// </summary>
            public const string USBHUB = "XF86UsbHub";
            /// <summary>
            /// 전용버튼 - REWIND
            /// </summary>
            public const string AUDIOREWIND = "XF86AudioRewind";
            /// <summary>
            /// 전용버튼 - PAUSE
            /// </summary>
            public const string AUDIOPAUSE = "XF86AudioPause";
            /// <summary>
            /// 전용버튼 - FORWARD
            /// </summary>
            public const string AUDIONEXT = "XF86AudioNext";
            /// <summary>
            /// 전용버튼 - RECORD
            /// </summary>
            public const string AUDIORECORD = "XF86AudioRecord";
            /// <summary>
            /// 전용버튼 - PLAY
            /// </summary>
            public const string AUDIOPLAY = "XF86AudioPlay";
            /// <summary>
            /// 전용버튼 - STOP
            /// </summary>
            public const string AUDIOSTOP = "XF86AudioStop";
            /// <summary>
            /// 전용버튼 - SoundMode
            /// </summary>
            public const string SOUNDMODE = "XF86SoundMode";
            /// <summary>
            /// Duplicates E_MANUAL; both constants name the same key.
            /// </summary>
            public const string EMANUAL = "XF86EManual";
            public const string COLORMECHA = "XF86BTColorMecha";
            public const string BTHOTKEY = "XF86BTHotkey";
            public const string AUDIOMEDIA = "XF86AudioMedia";

            /// <summary>
            /// 전용버튼 - Ambient Key Long Press
            /// </summary>
            public const string AMBIENT_LONG = "XF86KeyAmbientLong";

            /// <summary>
            /// 전용버튼 - Android Menu
            /// </summary>
            public const string AOT_MENU = "XF86AndroidMenu";
        }

        /// <summary>
        /// Both relative and absolute resource locations.
        /// </summary>
        public class Path
        {
            /// <summary>
            /// Resolved once, when this class is first touched, from the running application's
            /// DirectoryInfo. Touching this class before the application has started will fail.
            /// </summary>
            public static readonly string Resource = Tizen.Applications.Application.Current.DirectoryInfo.Resource;

            /// <summary>
            /// These are relative paths with a trailing slash; callers join them to a base
            /// directory and then append a file name directly.
            /// </summary>
            public const string ImagePath = "res/images/";
            public const string AmbientPath = "res/images/ambient/";
            public const string ArtPath = "res/images/art/";
            public const string NFTPath = "res/images/NFT/";
            public const string LuxoPath = "res/images/Luxo/";
        }

        /// <summary>
        /// Application IDs for other installed apps on the device.
        /// </summary>
        public class ApplicationID
        {
            public const string CSFS = "com.quavilor.tv.csfs";
            public const string ArtApp = "org.tizen.art-app";
        }
    }
}
