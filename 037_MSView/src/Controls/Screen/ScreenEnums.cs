namespace MSView.Controls.Screen
{
    /// <summary>
    /// This has the same members as the ScreenSwitchDirection in the ScreenSwitch namespace; the
    /// two are separate types.
    /// </summary>
    public enum ScreenSwitchDirection
    {
        None,
        Up,
        Down,
        Left,
        Right
    }

    public enum LayoutColumnType
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Decides to show data return back
    /// </summary>
    public enum DataType
    {
        Full,
        First,
        Second
    }
}
