/*
 * Result codes of the native player: 0 for success and 1 to 0x12 for failures.
 * IoTPlayerErrorFactory turns nonzero codes into exceptions, and ProcessStateEvent delivers them
 * with each state.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerError
    {
        None = 0,
        InvalidParameter = 0x01,
        OutOfMemory = 0x02,
        InvalidOperation = 0x03,
        PermissionDenied = 0x04,
        NotSupported = 0x05,
        Unknown = 0x06,
        ResourceConflict = 0x07,
        CameraDisconnected = 0x08,
        InvalidSDP = 0x09,
        PrepareFailed = 0x0a,
        ConnectFailed = 0x0b,
        PauseFailed = 0x0c,
        PlayFailed = 0x0d,
        AudioDecoderError = 0x0e,
        AudioSinkError = 0x0f,
        VideoDecoderError = 0x10,
        VideoSinkError = 0x11,
        ResourceAllocationFailed = 0x12,
    }
}
