namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// What a layout does when its children do not fit: Off keeps them as placed; the others
    /// shrink the children that can shrink (Shared, FillToParent) before the fixed ones; Vertical
    /// and Horizontal put a row's children that do not fit onto rows below. A layout that places
    /// its children by position runs them in a row under Horizontal (and a Relative one in a
    /// column under Vertical, see <see cref="LayoutTypes"/>). Auto, a layout's rule until one is
    /// set, is Vertical for a row layout (Horizontal) and Off for the others.
    /// </summary>
    public enum RearrangeRules
    {
        Off,
        RearrangeToPrevious,
        Horizontal,
        Vertical,
        Auto,

        None = Off,
        VERTICAL = Vertical,
        // Names the MyContents part (099) uses.
        APPLY_INTERNAL = Off,
        CenterHorizontal = Horizontal,
        LINEAR = Off,
        LINEAR_LAYOUT_REARRANGE_BY_ADDED_ORDER = Off,
        RearrangeHorizontal = Horizontal,
        TOP = Off,
        TO_RIGHT = Horizontal,
        // Names the account app (100 and its modules) uses.
        Middle = Off,
        // Names the voice assistant setup app (073) uses.
        Forward = Vertical,
        Align = Off,
        // Names the ambient walkthrough (152) uses.
        SAME_WITH_ITEM = Off,
        SAME_WITH_LARGEST = Off,
        // Name the visual controller (212) uses: children kept left to right in every language.
        LTR = Off,
        // Names the camera launcher (003) uses.
        ALIGN_CENTER = Off,
        ALL = Off,
        FirstOrder = Off,
        // Names the voice music player (068) uses.
        HtoH = Horizontal,
        Ltor = Horizontal,
        // Names the IoT apps (071, 087) use.
        ByPolicies = Off,
        HighestPriority = Off,
        // Names the multi-view setup app (102) uses.
        HORIZONTAL = Horizontal,
        LINE_START = Off,
        Centered = Off,
        Balance = Off,
        // The name the page plug-ins (130, 036) use.
        Width = Off,
        // Names the lifestyle plug-in (113) uses.
        SupportRecycle = Off,
        VisibleOnly = Off,
        SHARE = Off,
        // names the art UI (067) uses
        IF_VISIBLE_AND_BOUNDS_MODIFIED,
        LeftToRight,
        MatchParentSize,
        Physical,
        UnbalanceMaximaFirst,
        Use,
        UseLastSizes,
        // The names the prism source screens' markup (074) uses.
        DEFAULT = Off,
        Sequential = Off,
        // Names the Edenview home (034) uses.
        HIDE = Off,
        // Name the Edenview page plug-in (036) uses: the flex row keeps its children in place (its list takes the rest).
        Priority = Off,
    }
}
