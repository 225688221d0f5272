/*
 * Builds the style description for the FullScreen layout, a single screen covering the whole
 * MaximumUnitWidth by MaximumUnitHeight area. GetMVLayoutStyleJson combines a root node holding
 * one full-size child bound to ScreenInfo1, a one-entry ScreenInfo map of the same size, and an
 * empty action map.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace MSView.Models.MVLayout
{
    static class MVLayoutDefaultFullScreen
    {
        /// <summary>
        /// ActionMap has no entries, so looking up any LayoutChangeAction from this layout finds no
        /// target layout ID.
        /// </summary>
        public static MVLayoutStyleJson GetMVLayoutStyleJson()
        {
            return new MVLayoutStyleJson
            {
                LayoutID = "FullScreen",
                LegacyStyle = "FullScreen",
                RotationType = DeviceRotationType.Landscape,
                ScreenCount = ScreenType.Screen2,
                LayoutSizeType = LayoutSizeType.DEFAULT,
                Layout = GetMVLayoutJson(),
                ScreenInfo = GetScreenInfoMap(),
                ActionMap = new Dictionary<LayoutChangeAction, string>(),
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
        /// A new instance per call gives the root and the child separate parameter objects.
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
                    // The only child is the same size as the root, so with centred alignment and
                    // zero gap it covers the full area.
                    Width = Common.ResolutionConfig.MaximumUnitWidth,
                    Height = Common.ResolutionConfig.MaximumUnitHeight,
                    LayoutTypes = LayoutTypes.Horizontal,
                    LayoutParam = GetFluxLayoutParam(),
                    Layout = new List<MVLayoutJson>(),
                    Screen = "ScreenInfo1"
                }
            };
        }

        /// <summary>
        /// Only the screen named by the child node, ScreenInfo1, has an entry; there is none for
        /// ScreenInfo2.
        /// </summary>
        private static Dictionary<ScreenInfo, MVScreenInfoJson> GetScreenInfoMap()
        {
            return new Dictionary<ScreenInfo, MVScreenInfoJson>
            {
                 { ScreenInfo.ScreenInfo1,GetMVScreenInfoJson() }
            };
        }

        /// <summary>
        /// ScreenSizeType is not set here, so it keeps whatever MVScreenInfoJson gives it by
        /// default. The size must stay equal to the child node size in GetMVLayoutJsonList.
        /// </summary>
        private static MVScreenInfoJson GetMVScreenInfoJson()
        {
            return new MVScreenInfoJson
            {
                ScreenRotationType = ScreenRotationType.Landscape,
                size = new MVScreenInfoSizeJson
                {
                    Width = Common.ResolutionConfig.MaximumUnitWidth,
                    Height = Common.ResolutionConfig.MaximumUnitHeight,
                },
                position = new MVScreenInfoPositionJson
                {
                    X = 0f,
                    Y = 0f,
                }
            };
        }
    }
}
