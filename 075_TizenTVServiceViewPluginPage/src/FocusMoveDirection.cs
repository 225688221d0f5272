namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>The way the focus last moved sideways (CurrentState mirrors it for right-to-left languages).</summary>
    public enum FocusMoveDirection
    {
        None,
        Left,
        Right,
    }
}
