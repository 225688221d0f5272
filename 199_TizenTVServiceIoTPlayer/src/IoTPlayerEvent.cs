namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// None is 0 and IMAGE_CAPTURED is 1.
    /// </summary>
    public enum IoTPlayerEvent
    {
        None,
        IMAGE_CAPTURED,
        // Names the IoT apps (071, 087) use.
        CAPTURE = IMAGE_CAPTURED
    }
}
