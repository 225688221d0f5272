using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace MSView.Common
{
    /// <summary>
    /// The panel's sizes as MSView lays its screens out on it: the window in FLUX units and in
    /// pixels, and the aspect ratio of the panel (from the product's resolution feature key: DQHD
    /// is 32:9, WQHD 21:9, every other one 16:9). Each is read once and kept.
    /// </summary>
    internal static class ResolutionConfig
    {
        static readonly string VDFMS_PRODUCT_MRT_RESOLUTION = "com.quavilor/featureconf/product.mrt_resolution_sel";

        static ResolutionRatioType? panelRatio = null;
        static UnitSize unitSize = null;
        static Size2D pixelSize = null;

        /// <summary>Reads every value now, so later reads do not wait for the platform.</summary>
        internal static void GetAllConfigsOnce()
        {
            FSLogger.Info($"Panel {PanelResolutionRatioType}, {MaximumUnitWidth}x{MaximumUnitHeight} units, {MaximumPixelWidth}x{MaximumPixelHeight} px");
        }

        internal static int MaximumUnitWidth => WindowUnitSize.Width;

        internal static int MaximumUnitHeight => WindowUnitSize.Height;

        internal static int MaximumPixelWidth => WindowPixelSize.Width;

        internal static int MaximumPixelHeight => WindowPixelSize.Height;

        static UnitSize WindowUnitSize => unitSize ??= Tizen.TV.FLUX.TVWindow.GetWindowUnitSize(Window.Instance);

        static Size2D WindowPixelSize => pixelSize ??= Window.Instance.WindowSize;

        internal static ResolutionRatioType PanelResolutionRatioType
        {
            get
            {
                if (panelRatio == null)
                {
                    ProductMRTResolutionType resolution = ProductMRTResolutionType.UHD;
                    try
                    {
                        resolution = (ProductMRTResolutionType)system_info.GetCustomInt(VDFMS_PRODUCT_MRT_RESOLUTION);
                    }
                    catch (global::System.Exception ex)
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
                }

                return panelRatio.Value;
            }
        }
    }
}
