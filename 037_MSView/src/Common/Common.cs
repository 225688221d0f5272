namespace MSView.Common
{
    /// <summary>
    /// Kinds of panel resolution; only FHD states its pixel size.
    /// </summary>
    public enum ProductMRTResolutionType
    {
        FHD,     // MRT FHD: 1920*1080
        UHD,     // MRT UHD 4K
        HD,      // MRT HD
        UHD_8K,  // MRT UHD 8K
        DQHD,    // MRT DQHD
        WQHD,    // MRT WQHD
        QHD,     // MRT QHD
        UHD_5K
    }

    /// <summary>
    /// Invalid and Max bracket the real aspect ratios.
    /// </summary>
    public enum ResolutionRatioType
    {
        Invalid,
        Ratio_16_9,
        Ratio_21_9,
        Ratio_32_9,
        Max
    }
}
