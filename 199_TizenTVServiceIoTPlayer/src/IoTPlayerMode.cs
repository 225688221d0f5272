namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// Full is 0, so default(IoTPlayerMode) selects Full.
    /// </summary>
    public enum IoTPlayerMode
    {
        Full,
        PIP,
        PIP_WITH_AUDIO_CONTROL,
        // Names the IoT apps (071, 087) use.
        Viewer = Full,
        Conference = PIP_WITH_AUDIO_CONTROL
    }
}
