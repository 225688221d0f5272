// Stand-in for the TV toolkit's key helpers (TVKeyExtension): whether a key event came from a
// wheel (the key's device name says so, as Key.IsWheelEvent).
namespace Tizen.NUI
{
    public static class TVKeyExtension
    {
        public static bool IsWheelEvent(Key key) => key != null && key.IsWheelEvent();
    }
}
