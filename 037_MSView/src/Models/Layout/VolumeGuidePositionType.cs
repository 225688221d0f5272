namespace MSView.Models.Layout
{
    /// <summary>
    /// Where the volume guide appears, either on the main screen or in the PIP window.
    /// </summary>
    public enum VolumeGuidePositionType
    {
        InsideTopCenter,
        InsidePIPBottomCenter,
        InsidePIPTopCenter,
        // Further values MSView's files use, each its own.
        InsideBottomCenter,
    }
}
