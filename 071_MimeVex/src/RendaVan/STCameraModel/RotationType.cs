namespace RendaVan.STCameraModel
{
    /// <summary>How far the TV's window is turned from landscape, which the camera video follows.</summary>
    public enum RotationType
    {
        None,
        RotateType90,
        RotateType180,
        RotateType270,
    }
}
