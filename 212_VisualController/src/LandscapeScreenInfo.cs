/*
 * Describes a 1920 by 1080 pixel landscape screen as a 240 by 135 unit grid, which is eight pixels
 * per unit on each axis. It maps each scale type to a unit size and each scale mode to a scale
 * type, and saves its state to the landscape file. The two band heights serve the 32:9 and 21:9
 * subclasses and the full-screen sizes of those families.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;
using Newtonsoft.Json;

namespace VisualController
{
    public class LandscapeScreenInfo : DefaultScreenInfo
    {
        internal const int LANDSCAPE_329_HEIGHT = 67;
        internal const int LANDSCAPE_219_HEIGHT = 101;

        public override int MaxPixelWidth { get => 1920; }
        public override int MaxPixelHeight { get => 1080; }
        public override int MaxUnitWidth { get => 240; }
        public override int MaxUnitHeight { get => 135; }

        public override string GetSaveFilePath()
        {
            return DEFINE.RW_DATA_PATH + DEFINE.LANDSCAPE_POSITION_SCALE_INFO;
        }

        /// <summary>
        /// There are three families of steps. The 32:9 steps grow by 32 by 9 units from 160 by 45,
        /// the 21:9 steps by 21 by 9 from 168 by 72, and the plain steps by 16 by 9 from 144 by 81,
        /// so each family keeps its aspect ratio. Each family's full-screen type spans the whole
        /// width.
        /// </summary>
        public override UnitSize GetScreenUnitSizeByType(ScreenScaleType type)
        {
            switch (type)
            {
                case ScreenScaleType.Step_1_329:
                    return new UnitSize(160, 45);
                case ScreenScaleType.Step_2_329:
                    return new UnitSize(192, 54);
                case ScreenScaleType.Step_3_329:
                    return new UnitSize(224, 63);
                case ScreenScaleType.FullScreen_329:
                    return new UnitSize(width: MaxUnitWidth, height: LANDSCAPE_329_HEIGHT);

                case ScreenScaleType.Step_1_219:
                    return new UnitSize(168, 72);
                case ScreenScaleType.Step_2_219:
                    return new UnitSize(189, 81);
                case ScreenScaleType.Step_3_219:
                    return new UnitSize(210, 90);
                case ScreenScaleType.FullScreen_219:
                    return new UnitSize(width: MaxUnitWidth, height: LANDSCAPE_219_HEIGHT);

                case ScreenScaleType.Step_1:
                    return new UnitSize(144, 81);
                case ScreenScaleType.Step_2:
                    return new UnitSize(160, 90);
                case ScreenScaleType.Step_3:
                    return new UnitSize(176, 99);
                case ScreenScaleType.Step_4:
                    return new UnitSize(192, 108);
                case ScreenScaleType.Step_5:
                    return new UnitSize(208, 117);
                case ScreenScaleType.Step_6:
                    return new UnitSize(224, 126);
                // FullScreen and any type not listed get the whole 240 by 135 grid.
                case ScreenScaleType.FullScreen:
                default:
                    return new UnitSize(width: MaxUnitWidth, height: MaxUnitHeight);
            }
        }

        /// <summary>
        /// Normal and unlisted modes return the stored scale type, so viewInfo must already be set
        /// when they are requested.
        /// </summary>
        public override ScreenScaleType GetScaleType(ScreenScaleMode mode)
        {
            switch (mode)
            {
                case ScreenScaleMode.Min:
                    return ScreenScaleType.Step_1;
                case ScreenScaleMode.Oobe:
                case ScreenScaleMode.Max:
                case ScreenScaleMode.FullScreen:
                    return ScreenScaleType.FullScreen;
                case ScreenScaleMode.Normal:
                default:
                    return viewInfo.scaleType;
            }
        }
    }
}
