namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// Single-bit values: UDP 1, TCP 2, HTTP 4, TLS 8. TCP | TLS gives 10, although the enum has no
    /// [Flags] attribute.
    /// </summary>
    public enum IoTPlayerRtspLowerTransport
    {
        UDP = 0x1 << 0,
        TCP = 0x1 << 1,
        HTTP = 0x1 << 2,
        TLS = 0x1 << 3,
        // Names the IoT apps (071, 087) use.
        Auto = TCP
    }
}
