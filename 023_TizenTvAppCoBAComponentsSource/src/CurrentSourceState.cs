namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Whether a source tile's input is the one on screen: UNKNOWN = not known yet (the element
    /// asks its current source monitor), YES, NO.
    /// </summary>
    public enum CurrentSourceState
    {
        UNKNOWN,
        YES,
        NO,
    }
}
