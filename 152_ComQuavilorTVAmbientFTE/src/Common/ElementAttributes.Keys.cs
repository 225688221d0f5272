namespace Com.Quavilor.TV.AmbientFTE.Common
{
    public static partial class ElementAttributes
    {
        /// <summary>
        /// The launch request to the art app: its default operation with the mode extra.
        /// </summary>
        public class Common
        {
            public const string DEFAULT = "http://tizen.org/appcontrol/operation/default";
            public const string MODE_KEY = "mode";
            public const string EXIT_MODE = "exit";
        }

        /// <summary>
        /// Accessibility settings (vconf) the pages follow.
        /// </summary>
        public class DBKeys
        {
            public const string HighContrast = "db/menu/system/accessibility/highcontrast";
            public const string Enlarge = "db/menu/system/accessibility/focuszoom";
        }

        /// <summary>
        /// The accessibility voice guide setting (vconf); on, pages are read out.
        /// </summary>
        public class TTS
        {
            public const string DB_KEY = "db/setting/accessibility/tts";
        }

        /// <summary>
        /// Device information (vconf).
        /// </summary>
        public class Keys
        {
            public const string DB_KEY_MODELID = "db/comss/modelid";
        }
    }
}
