// Stand-in for the TV's audio/video output control (avoc): the enumerations of its C# API, nested
// in the static class LibavocEnum (callers name them LibavocEnum.X, or import it with using static).
namespace Tizen.TV.System.Avoc
{
    public static class LibavocEnum
    {
        public enum AvocSaveTypee
        {
            AvocSaveTypeOn,
            USER,
        }

        public enum AvocPictureModee
        {
            AvocPictureModeStandard,
        }

        public enum AvocAutoMotionPluse
        {
            AvocAutoMotionPlusOff,
        }

        public enum AvocDynamicContrastTypee
        {
            AvocDynamicContrastTypeOff,
        }
    }
}
