/*
 * Key names as the platform reports them: Enter arrives as "Return", while Exit and Back use the
 * XF86Exit and XF86Back keysym names.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
    public struct KeyName
    {
        public const string UP = "Up";
        public const string DOWN = "Down";
        public const string LEFT = "Left";
        public const string RIGHT = "Right";
        public const string ENTER = "Return";
        public const string EXIT = "XF86Exit";
        public const string RETURN = "XF86Back";
    }
}
