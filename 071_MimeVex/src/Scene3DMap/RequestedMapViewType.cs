namespace MimeVex.Scene3DMap
{
    /// <summary>The view of the floor map asked for: none yet, from the top, or in perspective.</summary>
    public enum RequestedMapViewType
    {
        NoRequest,
        TopView,
        PerspectiveView,
    }
}
