/*
 * Builds the style description for the two-screen layout L_Screen2_SL_LP, where a landscape screen
 * 1 marked Small sits beside a portrait screen 2 marked Large. The root spans the full area. Its
 * two children split the width: the portrait child takes a 9:16 width from the full height, and
 * the landscape child takes the remainder at 16:9. The ScreenInfo map repeats those sizes per
 * screen, and the action map gives the target layout ID for each LayoutChangeAction, with PIP
 * entries only on 16:9 panels. All sizes are read from Common.ResolutionConfig on each call.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace MSView.Models.MVLayout
{
    static class MVLayoutDefaultMobile2Screen
    {
        public static MVLayoutStyleJson GetMVLayoutStyleJson()
        {
            return new MVLayoutStyleJson
            {
                LayoutID = "L_Screen2_SL_LP",
                LegacyStyle = "PAM_SL",
                RotationType = DeviceRotationType.Landscape,
                ScreenCount = ScreenType.Screen2,
                LayoutSizeType = LayoutSizeType.SL,
                Layout = GetMVLayoutJson(),
                ScreenInfo = GetScreenInfoMap(),
                ActionMap = GetActionMap(),
            };
        }

        private static MVLayoutJson GetMVLayoutJson()
        {
            return new MVLayoutJson
            {
                Width = Common.ResolutionConfig.MaximumUnitWidth,
                Height = Common.ResolutionConfig.MaximumUnitHeight,
                LayoutTypes = LayoutTypes.Horizontal,
                LayoutParam = GetFluxLayoutParam(),
                Layout = GetMVLayoutJsonList(),
                Screen = ""
            };
        }

        /// <summary>
        /// A new instance per call, so every node in the tree owns its parameter object.
        /// </summary>
        private static FluxLayoutParam GetFluxLayoutParam()
        {
            return new FluxLayoutParam
            {
                Align = Aligns.CenterMiddle,
                ItemGap = 0,
            };
        }


        private static List<MVLayoutJson> GetMVLayoutJsonList()
        {
            return new List<MVLayoutJson>
            {
                 new MVLayoutJson
                {
                    // Screen 1 gets whatever screen 2 leaves, so the two widths always add up to
                    // MaximumUnitWidth. For 3840 by 2160: 2160 * 9 / 16 = 1215, so screen 1 is
                    // 3840 - 1215 - 1 = 2624 wide and 2624 * 9 / 16 = 1476 tall, and screen 2 is
                    // 1215 + 1 = 1216 wide at the full 2160 height. The -1 here and the +1 below
                    // move one unit from screen 1 to screen 2 without changing the total.
                    Width = Common.ResolutionConfig.MaximumUnitWidth - (Common.ResolutionConfig.MaximumUnitHeight * 9 / 16) - 1,
                    Height =(Common.ResolutionConfig.MaximumUnitWidth - (Common.ResolutionConfig.MaximumUnitHeight * 9 / 16) - 1)*9/16,
                    MM_Width = 16,
                    MM_Height = 9,
                    LayoutTypes = LayoutTypes.Horizontal,
                    LayoutParam = GetFluxLayoutParam(),
                    Layout = new List<MVLayoutJson>(),
                    Screen = "ScreenInfo1"
                },
                new MVLayoutJson
                {
                    Width = Common.ResolutionConfig.MaximumUnitHeight*9/16+1,
                    Height = Common.ResolutionConfig.MaximumUnitHeight,
                    MM_Width = 7,
                    MM_Height = 13,
                    LayoutTypes = LayoutTypes.Horizontal,
                    LayoutParam = GetFluxLayoutParam(),
                    Layout = new List<MVLayoutJson>(),
                    Screen = "ScreenInfo2"
                },
            };
        }

        /// <summary>
        /// Each screen has its own builder because the two differ in rotation, size type and size.
        /// </summary>
        private static Dictionary<ScreenInfo, MVScreenInfoJson> GetScreenInfoMap()
        {
            return new Dictionary<ScreenInfo, MVScreenInfoJson>
            {
                 { ScreenInfo.ScreenInfo1,GetMVScreenInfo1Json() },
                 { ScreenInfo.ScreenInfo2,GetMVScreenInfo2Json() },
            };
        }

        /// <summary>
        /// This size repeats the first child node's expressions in GetMVLayoutJsonList, so a change
        /// to either needs the same change in the other.
        /// </summary>
        private static MVScreenInfoJson GetMVScreenInfo1Json()
        {
            return new MVScreenInfoJson
            {
                ScreenRotationType = ScreenRotationType.Landscape,
                ScreenSizeType = ScreenSizeType.Small,
                size = new MVScreenInfoSizeJson
                {
                    Width = Common.ResolutionConfig.MaximumUnitWidth - (Common.ResolutionConfig.MaximumUnitHeight * 9 / 16) - 1,
                    Height = (Common.ResolutionConfig.MaximumUnitWidth - (Common.ResolutionConfig.MaximumUnitHeight * 9 / 16) - 1) * 9 / 16,
                },
                position = new MVScreenInfoPositionJson
                {
                    X = 0f,
                    Y = 0f,
                }
            };
        }

        /// <summary>
        /// Portrait and Large, with the full height and the +1 width that match the second child
        /// node.
        /// </summary>
        private static MVScreenInfoJson GetMVScreenInfo2Json()
        {
            return new MVScreenInfoJson
            {
                ScreenRotationType = ScreenRotationType.Portrait,
                ScreenSizeType = ScreenSizeType.Large,
                size = new MVScreenInfoSizeJson
                {
                    Width = Common.ResolutionConfig.MaximumUnitHeight * 9 / 16 + 1,
                    Height = Common.ResolutionConfig.MaximumUnitHeight,
                },
                position = new MVScreenInfoPositionJson
                {
                    X = 0f,
                    Y = 0f,
                }
            };
        }

        private static Dictionary<LayoutChangeAction, string> GetActionMap()
        {
            // The initializer uses Add, so a repeated key would throw ArgumentException. Several
            // actions share targets: Screen1_ToLarge, Screen2_ToSmall and Screen_Switch all lead
            // to L_Screen2_LS, and both ToMedium actions lead to L_Screen2_DEFAULT. Unlike
            // MVLayoutDefault2Screen, no rotate or size entries here depend on the panel ratio.
            var temp  = new Dictionary<LayoutChangeAction, string>
            {
                { LayoutChangeAction.Device_Rotate, "P_Screen2_LS_LP" },
                { LayoutChangeAction.Screen1_ToLarge, "L_Screen2_LS" },
                { LayoutChangeAction.Screen1_ToMedium, "L_Screen2_DEFAULT" },
                { LayoutChangeAction.Screen2_ToSmall, "L_Screen2_LS" },
                { LayoutChangeAction.Screen2_ToMedium, "L_Screen2_DEFAULT" },
                { LayoutChangeAction.Screen1_Rotate, "L_Screen2_DEFAULT_PP" },
                { LayoutChangeAction.Screen2_Rotate, "L_Screen2_SL_LL" },
                { LayoutChangeAction.Screen_Switch, "L_Screen2_LS" },
                { LayoutChangeAction.LandScapeScreen_Add, "L_Screen3_EVEN_LPL" },
                { LayoutChangeAction.PortraitScreen_Add, "L_Screen3_EVEN_LPP" },
                { LayoutChangeAction.Screen1_ToControl, "L_CONTROL_SCREEN1_L" },
                { LayoutChangeAction.Screen2_ToControl, "L_CONTROL_SCREEN2_L" },
                { LayoutChangeAction.Screen1_Remove, "L_Screen1_P" },
                { LayoutChangeAction.Screen2_Remove, "L_Screen1_L" },
            };

            // Only 16:9 panels get the two PIP actions; on other ratios these keys are missing, so
            // lookups for them find no entry.
            if (Common.ResolutionConfig.PanelResolutionRatioType == Common.ResolutionRatioType.Ratio_16_9)
            {
                temp[LayoutChangeAction.Screen1_ToPIP] = "L_PIP_SL_TOPLEFT_LP"; ;
                temp[LayoutChangeAction.Screen2_ToPIP] = "L_PIP_LS_TOPLEFT_LP";
            }

            return temp;
        }
    }
}
