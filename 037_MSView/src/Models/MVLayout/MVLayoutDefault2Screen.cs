/*
 * Builds the style description for the two-screen landscape layout L_Screen2_DEFAULT_LL as a new
 * object graph on every call. GetMVLayoutStyleJson puts together three parts: a root node whose
 * two children split the width evenly, a ScreenInfo map with one size entry per child, and an
 * action map giving the layout ID to switch to for each LayoutChangeAction. Sizes are read from
 * Common.ResolutionConfig at call time. The action map's entries also depend on the panel's
 * resolution ratio, so two calls can differ if that configuration changes in between.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace MSView.Models.MVLayout
{
    static class MVLayoutDefault2Screen
    {
        /// <summary>
        /// Every part is created with new inside this call chain, so changes to one returned object
        /// do not reach objects from later calls.
        /// </summary>
        public static MVLayoutStyleJson GetMVLayoutStyleJson()
        {
            return new MVLayoutStyleJson
            {
                LayoutID = "L_Screen2_DEFAULT_LL",
                LegacyStyle = "CPAP_MM",
                RotationType = DeviceRotationType.Landscape,
                ScreenCount = ScreenType.Screen2,
                LayoutSizeType = LayoutSizeType.DEFAULT,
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
        /// A new instance is returned per call, so the root and each child get their own parameter
        /// object instead of sharing one.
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
                    // Both children take half the full width, and the height comes from that width
                    // rather than from MaximumUnitHeight, which keeps a 16:9 box. With a width of
                    // 1920, each child is 960 wide and 960 * 9 / 16 = 540 tall. The Screen strings
                    // carry the names of the ScreenInfo keys used in GetScreenInfoMap.
                    Width = Common.ResolutionConfig.MaximumUnitWidth / 2,
                    Height = Common.ResolutionConfig.MaximumUnitWidth / 2 * 9 / 16,
                    MM_Width = 11,
                    MM_Height = 6,
                    LayoutTypes = LayoutTypes.Horizontal,
                    LayoutParam = GetFluxLayoutParam(),
                    Layout = new List<MVLayoutJson>(),
                    Screen = "ScreenInfo1"
                },
                new MVLayoutJson
                {
                    Width = Common.ResolutionConfig.MaximumUnitWidth / 2,
                    Height = Common.ResolutionConfig.MaximumUnitWidth / 2 * 9 / 16,
                    MM_Width = 11,
                    MM_Height = 6,
                    LayoutTypes = LayoutTypes.Horizontal,
                    LayoutParam = GetFluxLayoutParam(),
                    Layout = new List<MVLayoutJson>(),
                    Screen = "ScreenInfo2"
                },
            };
        }

        /// <summary>
        /// The two entries come from separate GetMVScreenInfoJson calls, so they are distinct
        /// objects with equal values. Their sizes repeat the child node sizes and must be changed
        /// together with them.
        /// </summary>
        private static Dictionary<ScreenInfo, MVScreenInfoJson> GetScreenInfoMap()
        {
            return new Dictionary<ScreenInfo, MVScreenInfoJson>
            {
                 { ScreenInfo.ScreenInfo1,GetMVScreenInfoJson() },
                 { ScreenInfo.ScreenInfo2,GetMVScreenInfoJson() },
            };
        }

        /// <summary>
        /// One method fills both map entries, so Medium size type, landscape rotation and position
        /// 0,0 apply to both screens alike.
        /// </summary>
        private static MVScreenInfoJson GetMVScreenInfoJson()
        {
            return new MVScreenInfoJson
            {
                ScreenRotationType = ScreenRotationType.Landscape,
                ScreenSizeType = ScreenSizeType.Medium,
                size = new MVScreenInfoSizeJson
                {
                    Width = Common.ResolutionConfig.MaximumUnitWidth / 2,
                    Height = Common.ResolutionConfig.MaximumUnitWidth / 2 * 9 / 16,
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
            // The initializer uses Add, so listing a key twice here would throw ArgumentException,
            // while the blocks below use the indexer, which adds or overwrites. Both removal
            // actions lead to the same layout ID.
            var temp = new Dictionary<LayoutChangeAction, string>
            {
                { LayoutChangeAction.Device_Rotate, "P_Screen2_DEFAULT_LL" },
                { LayoutChangeAction.Screen1_Rotate, "L_Screen2_DEFAULT_PL" },
                { LayoutChangeAction.Screen2_Rotate, "L_Screen2_DEFAULT_LP" },
                { LayoutChangeAction.Screen_Switch, "L_Screen2_DEFAULT" },
                { LayoutChangeAction.LandScapeScreen_Add, "L_Screen3_EVEN_LLL" },
                { LayoutChangeAction.PortraitScreen_Add, "L_Screen3_EVEN_LLP" },
                { LayoutChangeAction.Screen1_ToControl, "L_CONTROL_SCREEN1_L" },
                { LayoutChangeAction.Screen2_ToControl, "L_CONTROL_SCREEN2_L" },
                { LayoutChangeAction.Screen1_Remove, "L_Screen1_L" },
                { LayoutChangeAction.Screen2_Remove, "L_Screen1_L" },
            };

            // Size-change actions exist for every panel ratio except 32:9. ToLarge on one screen
            // and ToSmall on the other share a target.
            if (Common.ResolutionConfig.PanelResolutionRatioType != Common.ResolutionRatioType.Ratio_32_9)
            {
                temp[LayoutChangeAction.Screen1_ToLarge] = "L_Screen2_LS"; ;
                temp[LayoutChangeAction.Screen1_ToSmall] = "L_Screen2_SL"; ;
                temp[LayoutChangeAction.Screen2_ToLarge] = "L_Screen2_SL";
                temp[LayoutChangeAction.Screen2_ToSmall] = "L_Screen2_LS";
            }

            // PIP actions are added only for 16:9 panels; on other ratios these keys are absent
            // from the map.
            if (Common.ResolutionConfig.PanelResolutionRatioType == Common.ResolutionRatioType.Ratio_16_9)
            {
                temp[LayoutChangeAction.Screen1_ToPIP] = "L_PIP_SL_TOPLEFT_LL"; ;
                temp[LayoutChangeAction.Screen2_ToPIP] = "L_PIP_LS_TOPLEFT_LL";
            }

            // On 32:9 panels this replaces the two rotate targets set in the initializer, which
            // works only because it runs after the map is built.
            if (Common.ResolutionConfig.PanelResolutionRatioType == Common.ResolutionRatioType.Ratio_32_9)
            {
                temp[LayoutChangeAction.Screen1_Rotate] = "L_Screen2_LS_PL";
                temp[LayoutChangeAction.Screen2_Rotate] = "L_Screen2_SL_LP";
            }

            return temp;
        }
    }
}
