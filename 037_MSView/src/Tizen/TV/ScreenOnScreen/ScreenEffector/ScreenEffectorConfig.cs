/*
 * Describes the notification window that ScreenEffector builds: its title, position and size, and
 * the Edje file, image content and signal names it uses. ScreenEffector's ValidateConfig relies on
 * the nested IsValid checks to reject a config. The ToString overrides format the values for its
 * error and debug logs.
 */
namespace Tizen.TV.ScreenOnScreen.ScreenEffector
{
    public class ScreenEffectorConfig
    {
        /// <summary>
        /// Title defaults to this constant, so the title check fails only if null or an empty
        /// string is assigned explicitly.
        /// </summary>
        internal const string TITLE = "SOS_WIND";
        public string Title { get; set; } = TITLE;
        public GeometryInfo Geometry { get; set; }
        public EdjeInfo Edje { get; set; }

        public class GeometryInfo
        {
            public int X { get; set; } = 0;
            public int Y { get; set; } = 0;
            /// <summary>
            /// The defaults cover a 1920 by 1080 area at the origin.
            /// </summary>
            public int W { get; set; } = 1920;
            public int H { get; set; } = 1080;
            /// <summary>
            /// X and Y may be 0, but W and H must be positive. For example, {0,0,0,1080} fails
            /// because W is 0.
            /// </summary>
            internal bool IsValid()
            {
                return (X >= 0 && Y >= 0 && W > 0 && H > 0);
            }
            public override string ToString()
            {
                return $"[{X}|{Y}|{W}|{H}]";
            }
        }

        public class EdjeInfo
        {
            public EdjeFile File { get; set; }
            public EdjeImageContent ImageContent { get; set; }
            public EdjeSignal Signal { get; set; }
            /// <summary>
            /// File, ImageContent and Signal must all be present and every string in them set, so
            /// one empty signal name fails the whole check.
            /// </summary>
            internal bool IsValid()
            {
                return (File != null && !string.IsNullOrEmpty(File.Path) && !string.IsNullOrEmpty(File.Group) &&
                        ImageContent != null && !string.IsNullOrEmpty(ImageContent.Path) && !string.IsNullOrEmpty(ImageContent.Part) &&
                        Signal != null && !string.IsNullOrEmpty(Signal.Source) &&
                        !string.IsNullOrEmpty(Signal.Show) && !string.IsNullOrEmpty(Signal.Hide) &&
                        !string.IsNullOrEmpty(Signal.ShowAnimation) && !string.IsNullOrEmpty(Signal.HideAnimation) &&
                        !string.IsNullOrEmpty(Signal.ShowAnimationDone) && !string.IsNullOrEmpty(Signal.HideAnimationDone));
            }
            /// <summary>
            /// Null-conditional access lets it describe a partly filled config in ValidateConfig's
            /// error message; a missing part prints as empty text.
            /// </summary>
            public override string ToString()
            {
                return "[" + File?.Path + "|" + File?.Group + "]\n[" + ImageContent?.Path + "|" + ImageContent?.Part + "]\n[" +
                        Signal?.Source + ":[" + Signal?.Show + "|" + Signal?.Hide + "|" + Signal?.ShowAnimation + "|" + Signal?.HideAnimation + "|" + Signal?.ShowAnimationDone + "|" + Signal?.HideAnimationDone + "]]";
            }
            public class EdjeFile
            {
                public string Path { get; set; }
                public string Group { get; set; }
            }
            public class EdjeImageContent
            {
                public string Path { get; set; }
                public string Part { get; set; }
            }
            /// <summary>
            /// One Source is shared by every signal. ShowAnimationDone and HideAnimationDone name
            /// the completion signals ScreenEffector listens for, and they must be different
            /// strings.
            /// </summary>
            public class EdjeSignal
            {
                public string Source { get; set; }
                public string Show { get; set; }
                public string Hide { get; set; }
                public string ShowAnimation { get; set; }
                public string HideAnimation { get; set; }
                public string ShowAnimationDone { get; set; }
                public string HideAnimationDone { get; set; }
            }
        }
    }
}
