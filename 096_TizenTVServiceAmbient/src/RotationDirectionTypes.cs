/*
 * Rotation directions; Invalid is -1 so the valid directions start at zero.
 */
namespace Tizen.TV.Service.Ambient
{
    internal enum RotationDirectionTypes
    {
        Invalid = -1,
        Clockwise = 0,
        Counterclockwise = 1,
    }
}
