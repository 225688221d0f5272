/*
 * Landscape screen variant for a 32:9 band. The default view spans the full width at the 67-unit
 * band height, the min and max modes map to the 32:9 step and full-screen types, and the state is
 * saved to its own file.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;
using Newtonsoft.Json;

namespace VisualController
{
    public class Landscape329ScreenInfo : LandscapeScreenInfo
    {
        public override string GetSaveFilePath()
        {
            return DEFINE.RW_DATA_PATH + DEFINE.LANDSCAPE_329_POSITION_SCALE_INFO;
        }

        protected override UnitSize GetDefaultSize()
        {
            return new UnitSize(MaxUnitWidth, LANDSCAPE_329_HEIGHT);
        }

        /// <summary>
        /// Places the band at the bottom or centres it vertically: with 135 units of height that
        /// gives y = 68, or y = 68 / 2 = 34.
        /// </summary>
        protected override UnitPosition GetDefaultPosition()
        {
            if (DEFINE.ENABLE_BOTTOM_PIVOT)
            {
                return new UnitPosition(0, MaxUnitHeight - LANDSCAPE_329_HEIGHT);
            }
            else
            {
                return new UnitPosition(0, (MaxUnitHeight - LANDSCAPE_329_HEIGHT) / 2);
            }
        }

        public override ScreenScaleType GetScaleType(ScreenScaleMode mode)
        {
            switch (mode)
            {
                case ScreenScaleMode.Min:
                    return ScreenScaleType.Step_1_329;
                case ScreenScaleMode.Oobe:
                case ScreenScaleMode.Max:
                case ScreenScaleMode.FullScreen:
                    return ScreenScaleType.FullScreen_329;
                case ScreenScaleMode.Normal:
                default:
                    return viewInfo.scaleType;
            }
        }
    }
}
