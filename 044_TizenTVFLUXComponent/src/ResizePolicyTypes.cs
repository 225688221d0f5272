namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// How a layout sizes a child on one side: its own unit size (Fixed; Reserved and
    /// UseNaturalSize also keep it), the parent's inner size (FillToParent), the sum of its own
    /// children (FitToChildren), or a share by weight of what its siblings leave (Shared).
    /// </summary>
    public enum ResizePolicyTypes
    {
        Fixed,
        FillToParent,
        FitToChildren,
        UseNaturalSize,
        Shared,
        Reserved,
        SizeRelativeToParent,

        FIXED = Fixed,
        FILL_TO_PARENT = FillToParent,
        Fill = FillToParent,
        FillParent = FillToParent,
        MatchParent = FillToParent,
        FitToParent = FillToParent,
        FIT_TO_CHILDREN = FitToChildren,
        FitToChildrenSize = FitToChildren,
        WrapContent = FitToChildren,
        Wrap = FitToChildren,
        HAJustToContent = FitToChildren,
        USE_NATURAL_SIZE = UseNaturalSize,
        USING_UNITSIZE = Fixed,
        Default = Fixed,
        Auto = UseNaturalSize,
    }
}
