/*
 * Shared enums, a struct holding an array of points, and a native callback delegate type.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.EzblendingControl
{
    public enum EBDeviceType
    {
        Primary,
        Secondary
    }
    /// <summary>
    /// Error is 0, so an unset value reads as Error.
    /// </summary>
    public enum ManualFocusStatus
    {
        Error = 0,
        Done,
        Working,
        RightLimit,
        LeftLimit
    }

    public enum Location
    {
        None = 0,
        Left,
        Right,
        Top,
        Bottom
    }
    public enum Direction
    {
        None = 0,
        Left,
        Right,
        Up,
        Down
    }

    public enum ImageStyle
    {
        Landscape = 0,
        Portrait
    }
    public struct EBPatternInfo
    {
        public PointF[] MarkPositions;
    }

    /// <summary>
    /// Cdecl makes this delegate marshal as a C-convention function pointer, with userData passed
    /// as a native-sized integer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void MBREventCallBack(nint userData, string eventData);
}
