namespace Tizen.TV.Service.SourceList
{
    /// <summary>The kind of device on a source, as GetSourceDeviceType gives it (0 when not known).</summary>
    public enum DeviceType
    {
        Undefined = 0,
        HDBT = 21,
    }
}
