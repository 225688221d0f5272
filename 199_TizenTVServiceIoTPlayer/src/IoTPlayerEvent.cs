namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// None is 0 and IMAGE_CAPTURED is 1.
    /// </summary>
    public enum IoTPlayerEvent
    {
        None,
        IMAGE_CAPTURED,
    }
}
