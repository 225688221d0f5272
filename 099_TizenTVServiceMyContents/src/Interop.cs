namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Holds native annotation color constants for Streamline.
    /// </summary>
    public static class Interop
    {
        public static class Streamline
        {
            /// <summary>
            /// Annotation color
            /// </summary>
            public enum AnnotateColor : uint
            {
                /// <summary>
                /// These are used as raw uint values, so keep them exactly as they are.
                /// </summary>
                Red = 0x0000FF1B, /// <summary> Color = red </summary>

                Blue = 0xFFB5001B, /// <summary> Color = blue </summary>

                Green = 0x00FF001B, /// <summary> Color = green </summary>

                Purple = 0xFF00FF1B, /// <summary> Color = purple </summary>

                Yellow = 0x00FFFF1B, /// <summary> Color = yellow </summary>

                Cyan = 0xFFFF001B, /// <summary> Color = cyan </summary>

                White = 0xFFFFFF1B, /// <summary> Color = white </summary>

                LightGrey = 0xBBBBBB1B, /// <summary> Color = light grey </summary>

                DarkGrey = 0x5555551B, /// <summary> Color = dark grey </summary>

                Black = 0x0000001B, /// <summary> Color = black </summary>
            }
        }
    } // end class Interop
}
