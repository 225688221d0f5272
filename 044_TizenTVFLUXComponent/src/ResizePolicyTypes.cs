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
        FitToContent = FitToChildren,
        // Names the account app (100 and its modules) uses.
        AutoFitToChildren = FitToChildren,
        SameAsParent = FillToParent,
        ResizeChildren = FillToParent,
        ParentSizeMultipleChildSum = Shared,
        WrapContent = FitToChildren,
        Wrap = FitToChildren,
        HAJustToContent = FitToChildren,
        USE_NATURAL_SIZE = UseNaturalSize,
        USING_UNITSIZE = Fixed,
        Default = Fixed,
        Auto = UseNaturalSize,
        FILL = FillToParent,
        // Names the MyContents part (099) uses.
        FIXED_TO_CHILDREN = FitToChildren,
        FillRemainingSpace = Shared,
        FillToExtra = FillToParent,
        FillToParentWithRatio = SizeRelativeToParent,
        FitToPadding = FillToParent,
        FixedWithOriginSize = Fixed,
        LAYOUT_RESIZE_POLICY_FILL_TO_PARENT = FillToParent,
        LAYOUT_RESIZE_POLICY_WEIGHT_ADJUSTMENT_USING_HEIGHT = Shared,
        RESIZE_POLICY_FIXED = Fixed,
        RESIZE_POLICY_MATCH_PARENT = FillToParent,
        UNIFORM_FILL = FillToParent,
        UseMinimumOrLayoutParamSpec = UseNaturalSize,
        // Names the voice assistant setup app (073) uses.
        FillToChild = FitToChildren,
        StretchToUIArea = FillToParent,
        ShrinkToMinimum = FitToChildren,
        ShrinkToMaximum = FitToChildren,
        SizeFixedOffsetFromParent = FillToParent,
        // Names the ambient walkthrough (152) uses.
        USE_UNIT_SIZE = Fixed,
        DEPEND_ON_SELF = Fixed,
        SAME_AS_OPPOSIDE = Fixed,
        FIT_CHILD = FitToChildren,
        FillToParentFixed = FillToParent,
        // Name the visual controller (212) uses: the virtual screen keeps its own size.
        ExceptFrame = Fixed,
        // Names the camera launcher (003) uses.
        CHILDREN_MOST_GROW_SIZE = FitToChildren,
        ConstrainByParent = FillToParent,
        ConstrainBySibling = FillToParent,
        ExpandToFill = FillToParent,
        FillAmountInRequest = Shared,
        Free = Fixed,
        ResizeToFillParent = FillToParent,
        UIComponent = Fixed,
        UseParentSize = FillToParent,
        UseUnitSize = Fixed,
        // Names the voice music player (068) uses.
        LimitSizeToParent = Fixed,
        FillToParentWidth = FillToParent,
        FillToParentHeight = FillToParent,
        // Names the calibration app (032) uses.
        AutoFit = FitToChildren,
        ExpandToUIArea = FillToParent,
        // Names the IoT apps (071, 087) use.
        AllDimension = FillToParent,
        AlwaysShrink = FitToChildren,
        Base = Fixed,
        BasedOnParent = FillToParent,
        BasedOnPrimaryCell = Fixed,
        CFix = Fixed,
        ExpandToChild = FitToChildren,
        ExpandToParent = FillToParent,
        FILL_TO_PARENT_KEEPING_RATIO = SizeRelativeToParent,
        FitToChild = FitToChildren,
        FitToChildContents = FitToChildren,
        FitToChildrenS = FitToChildren,
        FitToContents = FitToChildren,
        GrowToParent = FillToParent,
        HORIZONTAL_RESIZE_HBODY = FillToParent,
        HORIZONTAL_RESIZE_HHEAD = FitToChildren,
        Inherit = FillToParent,
        MATCH_PARENT = FillToParent,
        MatchChildren = FitToChildren,
        ProportionalToParentDependent = SizeRelativeToParent,
        ResizeByChild = FitToChildren,
        SIZE_FIXED_OFFSET_FROM_PARENT = FillToParent,
        SIZE_RELATIVE_TO_PARENT = SizeRelativeToParent,
        SameAsOthers = Fixed,
        Scale = SizeRelativeToParent,
        Source = UseNaturalSize,
        Unique = Fixed,
        UseSizeSetting = Fixed,
        VARIABLE = Shared,
        VERTICAL_RESIZE_HBODY = FillToParent,
        VERTICAL_RESIZE_HBODY_COML = FillToParent,
        VstToHst = Fixed,
        WrapChildren = FitToChildren,
        // Names the IR partial app (128) uses.
        Fix = Fixed,
        // Names the digital butler plug-in (046) uses: keep the given size / fill the card.
        AlignToParent = Fixed,
        DEVICE = FillToParent,
        // Names the multi-view setup app (102) uses: the unit size set / the children / all room left.
        MatchUnit = Fixed,
        UNIT_SIZE = Fixed,
        UNIT_HEIGHT = Fixed,
        Exact = Fixed,
        MatchContent = FitToChildren,
        Minimum = FitToChildren,
        FULL_SPACE = FillToParent,
        // Names the lifestyle plug-in (113) uses.
        NONE = Fixed,
        WRAPCONTENT = FitToChildren,
        AutoFitAllCellsWithSize = FillToParent,
        // Names the remote guide app (160) uses: the rest by weight / its own size / as wide as
        // the area its siblings fill.
        UseWeight = Shared,
        FixedAlways = Fixed,
        UseSiblingSizePolicy = FillToParent
    }
}
