// Stand-in for the UI toolkit's input device kinds (Tizen.NUI.DeviceClassType, DeviceSubClassType):
// what Key.DeviceClass and Key.DeviceSubClass tell.
namespace Tizen.NUI
{
    public enum DeviceClassType
    {
        None,
        Seat,
        Keyboard,
        Mouse,
        Touch,
        Pen,
        Pointer,
        Gamepad,
    }

    public enum DeviceSubClassType
    {
        None,
        Finger,
        FingerNail,
        Knuckle,
        Palm,
        HandSize,
        HandFlat,
        PenTip,
        Trackpad,
        Trackpoint,
        Trackball,
        Remocon,
        VirtualKeyboard,
    }
}
