using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace MultiViewSetupApp
{
#if false
    // ProductMRTResolutionType and MV4KScreenPosition stand twice in this namespace: they are built
    // from ConstantPOD.cs (the numbering MSView and 052 share), so these copies stay out.
    /// <summary>
    /// Values from the product resolution feature key. The order must match the integers the key
    /// returns, starting at HD = 0.
    /// </summary>
    enum ProductMRTResolutionType
    {
        HD = 0,
        FHD,
        UHD,
        DQHD,
        WQHD,
    }

    enum MV4KScreenPosition
    {
        NONE    = 0,
        WHOLE   = 1,
        LEFT    = 2,
        RIGHT   = 3,
    }
#endif

    /// <summary>
    /// Device panel features read once from system_info and cached in static nullable fields.
    /// </summary>
    class ResolutionConfig
    {
        static readonly string VDFMS_MULTIVIEW_4K_SCREEN_POSITION = "com.quavilor/featureconf/multiview.4k_screen_position";
        static readonly string VDFMS_PRODUCT_MRT_RESOLUTION = "com.quavilor/featureconf/product.mrt_resolution_sel";

        static ResolutionRatioType? panelRatio = null;
        static MV4KScreenPosition? mv4KSupportPosition = null;
        static int? productMRTResolution = null;

        /// <summary>
        /// DQHD panels are 32:9 and WQHD panels are 21:9. Every other resolution, including a
        /// failed read that yields UHD, is treated as 16:9. The result is cached after the first
        /// call.
        /// </summary>
        internal static ResolutionRatioType PanelResolutionRatioType
        {
            get
            {
                if (panelRatio == null)
                {
                    switch(ProductMRTResolution)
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

                FSLogger.Error($"ResolutionRatioType is {panelRatio}");

                return panelRatio.Value;
            }
        }

        /// <summary>
        /// On a read failure this returns UHD without caching, so the next call tries the key
        /// again.
        /// </summary>
        static ProductMRTResolutionType ProductMRTResolution
        {
            get
            {
                if (productMRTResolution == null)
                {
                    try
                    {
                        productMRTResolution = system_info.GetCustomInt(VDFMS_PRODUCT_MRT_RESOLUTION);
                    }
                    catch (System.Exception ex)
                    {
                        FSLogger.Error($"Fail to get '{VDFMS_PRODUCT_MRT_RESOLUTION}'. error {ex.Message}");
                        return ProductMRTResolutionType.UHD;
                    }
                }

                FSLogger.Error($"{VDFMS_PRODUCT_MRT_RESOLUTION} is {productMRTResolution}");

                // The raw integer is cast unchecked. A value outside the enum still casts and then
                // lands in the 16:9 default.
                return (ProductMRTResolutionType)productMRTResolution.Value;
            }
        }

        /// <summary>
        /// On failure this returns NONE uncached, so later calls retry. A successful value is cast
        /// without range checks.
        /// </summary>
        internal static MV4KScreenPosition MV4KSupportPosition
        {
            get
            {
                if (mv4KSupportPosition == null)
                {
                    try
                    {
                        mv4KSupportPosition = (MV4KScreenPosition)system_info.GetCustomInt(VDFMS_MULTIVIEW_4K_SCREEN_POSITION);
                    }
                    catch (System.Exception ex)
                    {
                        FSLogger.Error("[MVP] Fail to get '" + VDFMS_MULTIVIEW_4K_SCREEN_POSITION + "'. error " + ex.Message);
                        return MV4KScreenPosition.NONE;
                    }
                }
                
                FSLogger.Error("[MVP] " + VDFMS_MULTIVIEW_4K_SCREEN_POSITION + " is " + mv4KSupportPosition.ToString());

                return mv4KSupportPosition.Value;
            }
        }
    }
}
