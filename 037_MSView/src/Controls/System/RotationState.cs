namespace MSView.Controls.System
{
    /// <summary>
    /// Invalid comes first, so a default value means no orientation is known.
    /// </summary>
    public enum RotationState
    {
        Invalid,
        Landscape,
        Portrait
    }
}
