/*
 * Internal constants; durations and timeouts are in milliseconds, built from SECONDS, so 15
 * seconds is 15000.
 */
namespace PhotoCommonLCC
{
    class DEFINE_INT
    {
        public static readonly int SECONDS = 1000;
        public static readonly int MINUTES = DEFINE_INT.SECONDS * 60;

        public static readonly int DURATION_FADE = 1000;
        /// <summary>
        /// HelpTextGuide uses this as the length of each fade, both in and out.
        /// </summary>
        public static readonly int DURATION_HELP_FADE = 667;

        /// <summary>
        /// 15 * 1000 = 15000 ms; the download timeout below is 600 * 1000 = 600000 ms, ten minutes.
        /// </summary>
        public static readonly int TIMEOUT_ACCESS_TOKEN = DEFINE_INT.SECONDS * 15;
        public static readonly int TIMEOUT_COMMON_HTTP_REQUEST = DEFINE_INT.SECONDS * 60;
        public static readonly int TIMEOUT_DOWNLOAD = DEFINE_INT.SECONDS * 600;

        /// <summary>
        /// Product of the two sides: 7680 * 4320 = 33,177,600 pixels.
        /// </summary>
        public static readonly int MAX_IMAGE_PIXEL = 7680 * 4320;

        // @brief Define key use for vconf
        internal class VCONF_KEY
        {
            public static readonly string IOT_SIGNUP_INFO = "db/iot/thing/signup_info";
        }

        public static readonly int POPUP_WIDTH = 966;
        public static readonly int POPUP_HEIGHT = 440;

        public static readonly int TOAST_WIDTH = 1086;
        public static readonly int TOAST_HEIGHT = 178;
        public static readonly int TOAST_BOTTOM_PADDING = 40;

        public static readonly int MESSAGE_WIDTH = 838;
        public static readonly int MESSAGE_HEIGHT = 230;
    }

}
