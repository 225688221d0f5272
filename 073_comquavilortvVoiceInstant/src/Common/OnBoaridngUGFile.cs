/*
 * Gathers fixed file paths as static read-only strings. Most sit under /home/owner/share/.voice,
 * and the QR code entries sit under /tmp.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
    public struct OnBoaridngUGFile
    {
        public readonly static string LAST_ONBOARDING_PAGE = "/home/owner/share/.voice/last_onboarding_page";
        public readonly static string CONCURRENT_SETUP_COMPLETE_FILE = "/home/owner/share/.voice/concurrent_setup_complete";
        public readonly static string ALEXA_LOGIN_SUCCESS_FILE = "/home/owner/share/.voice/alexa_login_success";
        public readonly static string ALEXA_FARFIELD_CONFIRM_FILE = "/home/owner/share/.voice/alexa_ff_confirm";
        public readonly static string ALEXA_ALEXA_SETUP_COMPLETE_FILE = "/home/owner/share/.voice/alexa_setup_complete";
        public readonly static string ALEXA_ALEXA_SETUP_DONE_FILE = "/home/owner/share/.voice/alexa_setup_done";
        public readonly static string ASSISTANT_SELECTED_FLAG = "/home/owner/share/.voice/assistant_selected";
        public readonly static string ALEXA_QRCODE_NAME = "/tmp/alexa_qrcode";
        /// <summary>
        /// Built from the name above: /tmp/alexa_qrcode plus .png gives /tmp/alexa_qrcode.png, so
        /// changing the name also changes this path.
        /// </summary>
        public readonly static string ALEXA_QRCODE_PATH = ALEXA_QRCODE_NAME + ".png";
        public readonly static string DEFAULT_BIXBY_LANGUAGE_SET_FILE = "/home/owner/share/.voice/default_bixby_language_set";
        public readonly static string BIXBY_WAKEUP_TYPE_SET_FILE = "/home/owner/share/.voice/bixby_wakeup_type_set";
    }
}
