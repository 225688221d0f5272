using Tizen.TV.Service.CoBA.Common;

namespace MSView.Common
{
    /// <summary>
    /// The panel MSView lays its screens out on: its aspect ratio (from the product's resolution
    /// feature, as the setup app reads it: DQHD 32:9, WQHD 21:9, else 16:9), the whole screen in
    /// units (FLUX: the long side is 240 units) and in pixels (the window). Read once and kept.
    /// </summary>
    internal static class ResolutionConfig
    {
        static readonly string VDFMS_PRODUCT_MRT_RESOLUTION = "com.quavilor/featureconf/product.mrt_resolution_sel";
        const int UNITS_LONG_SIDE = 240;

        static ResolutionRatioType? panelRatio = null;

        public static ResolutionRatioType PanelResolutionRatioType
        {
            get
            {
                if (panelRatio == null)
                {
                    ProductMRTResolutionType resolution = ProductMRTResolutionType.UHD;
                    try
                    {
                        resolution = (ProductMRTResolutionType)Tizen.TV.System.Config.system_info.GetCustomInt(VDFMS_PRODUCT_MRT_RESOLUTION);
                    }
                    catch (System.Exception ex)
                    {
                        FSLogger.Error($"Fail to get '{VDFMS_PRODUCT_MRT_RESOLUTION}'. error {ex.Message}");
                    }
                    switch (resolution)
                    {
                        case ProductMRTResolutionType.DQHD:
                            panelRatio = ResolutionRatioType.Ratio_32_9;
                            break;
                        case ProductMRTResolutionType.WQHD:
                            panelRatio = ResolutionRatioType.Ratio_21_9;
                            break;
                        default:
                            panelRatio = ResolutionRatioType.Ratio_16_9;
                            break;
                    }
                    FSLogger.Error($"ResolutionRatioType is {panelRatio}");
                }
                return panelRatio.Value;
            }
        }

        /// <summary>The screen's width in units (its long side).</summary>
        public static int MaximumUnitWidth => UNITS_LONG_SIDE;

        /// <summary>The screen's height in units: 135 on 16:9, 103 on 21:9, 68 on 32:9.</summary>
        public static int MaximumUnitHeight
        {
            get
            {
                switch (PanelResolutionRatioType)
                {
                    case ResolutionRatioType.Ratio_32_9:
                        return (UNITS_LONG_SIDE * 9 + 31) / 32;
                    case ResolutionRatioType.Ratio_21_9:
                        return (UNITS_LONG_SIDE * 9 + 20) / 21;
                    default:
                        return UNITS_LONG_SIDE * 9 / 16;
                }
            }
        }

        public static int MaximumPixelWidth => Tizen.NUI.Window.Instance.WindowSize.Width;

        public static int MaximumPixelHeight => Tizen.NUI.Window.Instance.WindowSize.Height;

        /// <summary>Reads the panel's features now, so later reads need no system call.</summary>
        public static void GetAllConfigsOnce()
        {
            _ = PanelResolutionRatioType;
        }
    }
}
