/*
 * Defines portrait screen geometry in abstract units on top of DefaultScreenInfo.
 * PortraitScreenInfo lays a 135 by 240 unit grid over 1080 by 1920 pixels, maps each scale type to
 * a unit size and each scale mode to a scale type, and falls back to the current view's scale type
 * for other modes. Three semi-portrait subclasses, for the plain, _219 and _329 variants, override
 * the save file path, default size, default position and mode mapping. They inherit
 * GetScreenUnitSizeByType, so every variant reads its sizes from the one table in
 * PortraitScreenInfo.
 */
using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;

namespace VisualController
{
    public class PortraitScreenInfo : DefaultScreenInfo
    {
        internal const int SEMI_PORTRAIT_BOTTOM_X = 0;
        /// <summary>
        /// 164 equals MaxUnitHeight 240 minus SEMI_PORTRAIT_HEIGHT 76, the y at which a plain
        /// semi-portrait view touches the bottom edge.
        /// </summary>
        internal const int SEMI_PORTRAIT_BOTTOM_Y = 164;
        internal const int SEMI_PORTRAIT_WIDTH = 135;
        internal const int SEMI_PORTRAIT_HEIGHT = 76;
        internal const int SEMI_PORTRAIT_329_HEIGHT = 38;
        internal const int SEMI_PORTRAIT_219_HEIGHT = 57;
        /// <summary>
        /// Both axes come to 8 pixels per unit: 1080 / 135 and 1920 / 240.
        /// </summary>
        public override int MaxPixelWidth => 1080;
        public override int MaxPixelHeight => 1920;
        /// <summary>
        /// The unit width reuses the semi-portrait width, so semi full-screen views span the whole
        /// grid width.
        /// </summary>
        public override int MaxUnitWidth => PortraitScreenInfo.SEMI_PORTRAIT_WIDTH;
        public override int MaxUnitHeight => 240;


        /// <summary>
        /// True only for the plain Semi_Step_1 and Semi_FullScreen types; the _329 and _219
        /// variants do not count.
        /// </summary>
        private bool IsSemiPortrait()
        {
            return viewInfo.scaleType == ScreenScaleType.Semi_Step_1 || viewInfo.scaleType == ScreenScaleType.Semi_FullScreen;
        }

        public override string GetSaveFilePath()
        {
            return DEFINE.RW_DATA_PATH + DEFINE.PORTRAIT_POSITION_SCALE_INFO;
        }

        /// <summary>
        /// Step_1 to Step_6 grow by 9 by 16 units per step, from 81x144 to 126x224; any other type,
        /// FullScreen included, gets the full 135 by 240 grid.
        /// </summary>
        public override UnitSize GetScreenUnitSizeByType(ScreenScaleType type)
        {
            switch (type)
            {
                case ScreenScaleType.Semi_Step_1:
                    return new UnitSize(112, 63);
                case ScreenScaleType.Semi_FullScreen:
                    return new UnitSize(SEMI_PORTRAIT_WIDTH, SEMI_PORTRAIT_HEIGHT);
                case ScreenScaleType.Semi_Step_1_329:
                    return new UnitSize(128, 34);
                case ScreenScaleType.Semi_FullScreen_329:
                    return new UnitSize(SEMI_PORTRAIT_WIDTH, SEMI_PORTRAIT_329_HEIGHT);
                case ScreenScaleType.Semi_Step_1_219:
                    return new UnitSize(128, 54);
                case ScreenScaleType.Semi_FullScreen_219:
                    return new UnitSize(SEMI_PORTRAIT_WIDTH, SEMI_PORTRAIT_219_HEIGHT);
                case ScreenScaleType.Step_1:
                    return new UnitSize(81, 144);
                case ScreenScaleType.Step_2:
                    return new UnitSize(90, 160);
                case ScreenScaleType.Step_3:
                    return new UnitSize(99, 176);
                case ScreenScaleType.Step_4:
                    return new UnitSize(108, 192);
                case ScreenScaleType.Step_5:
                    return new UnitSize(117, 208);
                case ScreenScaleType.Step_6:
                    return new UnitSize(126, 224);
                default:
                    return new UnitSize(MaxUnitWidth, MaxUnitHeight);
            }
        }

        /// <summary>
        /// Oobe starts at Step_4 (108x192), Min at Step_1 (81x144), and Max and FullScreen fill the
        /// grid; any other mode keeps the view's current scale type.
        /// </summary>
        public override ScreenScaleType GetScaleType(ScreenScaleMode mode)
        {
            switch (mode)
            {
                case ScreenScaleMode.Oobe:
                    return ScreenScaleType.Step_4;
                case ScreenScaleMode.Min:
                    return ScreenScaleType.Step_1;
                case ScreenScaleMode.Max:
                case ScreenScaleMode.FullScreen:
                    return ScreenScaleType.FullScreen;
            }
            return viewInfo.scaleType;
        }
    }

    /// <summary>
    /// Its Min and Max sizes come from the parent table: Semi_Step_1_219 is 128x54 and
    /// Semi_FullScreen_219 is 135x57.
    /// </summary>
    class SemiPortrait219ScreenInfo : PortraitScreenInfo
    {
        public override string GetSaveFilePath()
        {
            return DEFINE.RW_DATA_PATH + DEFINE.SEMI_PORTRAIT_219_POSITION_SCALE_INFO;
        }

        protected override UnitSize GetDefaultSize()
        {
            return new UnitSize(SEMI_PORTRAIT_WIDTH, SEMI_PORTRAIT_219_HEIGHT);
        }

        /// <summary>
        /// With the bottom pivot the view sits flush with the bottom at y = 240 - 57 = 183;
        /// otherwise it is centred with integer division, (240 - 57) / 2 = 91.
        /// </summary>
        protected override UnitPosition GetDefaultPosition()
        {
            if (DEFINE.ENABLE_BOTTOM_PIVOT)
                return new UnitPosition(SEMI_PORTRAIT_BOTTOM_X, MaxUnitHeight - SEMI_PORTRAIT_219_HEIGHT);
            else
                return new UnitPosition(SEMI_PORTRAIT_BOTTOM_X, (MaxUnitHeight - SEMI_PORTRAIT_219_HEIGHT) / 2);
        }

        /// <summary>
        /// Unlike the parent, Oobe selects Step_3 (99x176), and Min and Max select the _219 semi
        /// types.
        /// </summary>
        public override ScreenScaleType GetScaleType(ScreenScaleMode mode)
        {
            switch (mode)
            {
                case ScreenScaleMode.Oobe:
                    return ScreenScaleType.Step_3;
                case ScreenScaleMode.Min:
                    return ScreenScaleType.Semi_Step_1_219;
                case ScreenScaleMode.Max:
                case ScreenScaleMode.FullScreen:
                    return ScreenScaleType.Semi_FullScreen_219;
            }
            return viewInfo.scaleType;
        }
    }

    /// <summary>
    /// Its Min and Max sizes come from the parent table: Semi_Step_1_329 is 128x34 and
    /// Semi_FullScreen_329 is 135x38.
    /// </summary>
    class SemiPortrait329ScreenInfo : PortraitScreenInfo
    {
        public override string GetSaveFilePath()
        {
            return DEFINE.RW_DATA_PATH + DEFINE.SEMI_PORTRAIT_329_POSITION_SCALE_INFO;
        }

        protected override UnitSize GetDefaultSize()
        {
            return new UnitSize(SEMI_PORTRAIT_WIDTH, SEMI_PORTRAIT_329_HEIGHT);
        }

        /// <summary>
        /// Bottom pivot gives y = 240 - 38 = 202; centring gives 202 / 2 = 101.
        /// </summary>
        protected override UnitPosition GetDefaultPosition()
        {
            if (DEFINE.ENABLE_BOTTOM_PIVOT)
                return new UnitPosition(SEMI_PORTRAIT_BOTTOM_X, MaxUnitHeight - SEMI_PORTRAIT_329_HEIGHT);
            else
                return new UnitPosition(SEMI_PORTRAIT_BOTTOM_X, (MaxUnitHeight - SEMI_PORTRAIT_329_HEIGHT) / 2);
        }

        public override ScreenScaleType GetScaleType(ScreenScaleMode mode)
        {
            switch (mode)
            {
                case ScreenScaleMode.Oobe:
                    return ScreenScaleType.Step_3;
                case ScreenScaleMode.Min:
                    return ScreenScaleType.Semi_Step_1_329;
                case ScreenScaleMode.Max:
                case ScreenScaleMode.FullScreen:
                    return ScreenScaleType.Semi_FullScreen_329;
            }
            return viewInfo.scaleType;
        }
    }


    class SemiPortraitScreenInfo : PortraitScreenInfo
    {
        public override string GetSaveFilePath()
        {
            return DEFINE.RW_DATA_PATH + DEFINE.SEMI_PORTRAIT_POSITION_SCALE_INFO;
        }

        protected override UnitSize GetDefaultSize()
        {
            return new UnitSize(SEMI_PORTRAIT_WIDTH, SEMI_PORTRAIT_HEIGHT);
        }

        /// <summary>
        /// Bottom pivot gives y = 240 - 76 = 164, the same value as SEMI_PORTRAIT_BOTTOM_Y;
        /// centring gives 164 / 2 = 82.
        /// </summary>
        protected override UnitPosition GetDefaultPosition()
        {
            if (DEFINE.ENABLE_BOTTOM_PIVOT)
                return new UnitPosition(SEMI_PORTRAIT_BOTTOM_X, MaxUnitHeight - SEMI_PORTRAIT_HEIGHT);
            else
                return new UnitPosition(SEMI_PORTRAIT_BOTTOM_X, (MaxUnitHeight - SEMI_PORTRAIT_HEIGHT) / 2);
        }

        /// <summary>
        /// Min and Max select Semi_Step_1 (112x63) and Semi_FullScreen (135x76) from the parent
        /// table.
        /// </summary>
        public override ScreenScaleType GetScaleType(ScreenScaleMode mode)
        {
            switch(mode)
            {
                case ScreenScaleMode.Oobe:
                    return ScreenScaleType.Step_3;
                case ScreenScaleMode.Min:
                    return ScreenScaleType.Semi_Step_1;
                case ScreenScaleMode.Max:
                case ScreenScaleMode.FullScreen:
                    return ScreenScaleType.Semi_FullScreen;
            }
            return viewInfo.scaleType;
        }
    }
}
