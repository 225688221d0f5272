namespace MimeVex.Scene3DMap
{
    /// <summary>How a device item shows on the floor map: its 2D icon or its 3D model, shown or hidden.</summary>
    public enum IconMode
    {
        Show2D,
        Hidden2D,
        Show3D,
        Hidden3D,
    }
}
