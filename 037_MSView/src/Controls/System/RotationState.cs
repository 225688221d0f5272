namespace MSView.Controls.System
{
    /// <summary>
    /// Invalid comes first, so a default value means no orientation is known.
    /// </summary>
    public enum RotationState
    {
        Invalid,
        Landscape,
        Portrait,
        // Further values MSView's files use, each its own.
        Unknown = 3,
        Not_Support = 4,
        None = 5,
    }
}
