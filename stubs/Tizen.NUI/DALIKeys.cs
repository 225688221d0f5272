// Stand-in for the toolkit's key names (Tizen.NUI.DALIKeys): the KeyPressedName of the remote's keys.
namespace Tizen.NUI
{
    public static class DALIKeys
    {
        public const string Left = "Left";
        public const string Right = "Right";
        public const string Up = "Up";
        public const string Down = "Down";
        public const string Return = "Return";
        public const string XF86Back = "XF86Back";
        public const string XF86Exit = "XF86Exit";
    }
}
