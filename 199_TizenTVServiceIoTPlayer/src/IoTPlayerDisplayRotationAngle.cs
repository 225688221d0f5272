/*
 * Rotation choices numbered 0 to 3 for 0, 90, 180 and 270 degrees, each also reachable by a
 * shorter alias name.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerDisplayRotationAngle
    {
        DisplayAngle0,
        DisplayAngle90,
        DisplayAngle180,
        DisplayAngle270,
        // Names the IoT apps (071, 087) use.
        Angle0 = DisplayAngle0,
        Angle90 = DisplayAngle90,
        Angle180 = DisplayAngle180,
        Angle270 = DisplayAngle270
    }
}
