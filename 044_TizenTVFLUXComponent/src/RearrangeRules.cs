namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// What a layout does when its children do not fit: Off keeps them as placed; the others
    /// shrink the children that can shrink (Shared, FillToParent) before the fixed ones.
    /// </summary>
    public enum RearrangeRules
    {
        Off,
        RearrangeToPrevious,
        Horizontal,
        Vertical,

        None = Off,
    }
}
