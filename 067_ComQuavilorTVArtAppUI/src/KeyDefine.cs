/*
 * Gathers the key-name strings for remote and keyboard keys in one place, so key handling can
 * compare against named constants instead of literals. Most values are XF86 key symbol names,
 * while the arrows, the OK key and the digits use plain names.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Contains only const fields, and C# copies const values into the code that uses them, so
    /// changing a value means rebuilding those callers too.
    /// </summary>
    public class KeyDefine
    {
        public const string KEY_POWER_OFF = "XF86PowerOff";
        public const string KEY_HOME = "XF86Home";
        public const string KEY_BT_PAIRING = "XF86BTPairing";
        public const string KEY_BTHOT = "XF86BTHotkey";
        /// <summary>
        /// Back key: despite the constant's name, its value is "XF86Back", not "Return".
        /// </summary>
        public const string KEY_RETURN = "XF86Back";
        /// <summary>
        /// The OK key's name is "Return"; keep it distinct from KEY_RETURN above, which is the Back
        /// key.
        /// </summary>
        public const string KEY_OK = "Return";
        /// <summary>
        /// The arrow keys use plain names with no XF86 prefix.
        /// </summary>
        public const string KEY_LEFT = "Left";
        public const string KEY_RIGHT = "Right";
        public const string KEY_UP = "Up";
        public const string KEY_DOWN = "Down";
        public const string KEY_EXIT = "XF86Exit";
        public const string KEY_PANEL_ENTER = "XF86PanelEnter";
        public const string KEY_DISCRET_POWER_ON = "XF86DiscretPowerOn";
        public const string KEY_COLOR = "XF86Color";
        public const string KEY_BT_VOICE = "XF86BTVoice";
        public const string KEY_CAPTION = "XF86Caption";
        public const string KEY_BROWSER = "XF86WWW";
        public const string KEY_MUTE = "XF86AudioMute";
        /// <summary>
        /// Maps to "XF86More", not to a digit name; the single digits are KEY_NUM_0 to KEY_NUM_9
        /// below.
        /// </summary>
        public const string KEY_NUMBER = "XF86More";
        public const string KEY_AMBIENT = "XF86Ambient";
        public const string KEY_CH_UP = "XF86RaiseChannel";
        public const string KEY_CH_DOWN = "XF86LowerChannel";
        public const string KEY_CH_PREV = "XF86PreviousChannel";
        public const string KEY_PLAY_BACK = "XF86PlayBack";
        public const string KEY_RED = "XF86Red";
        public const string KEY_GREEN = "XF86Green";
        public const string KEY_YELLOW = "XF86Yellow";
        public const string KEY_BLUE = "XF86Blue";
        public const string KEY_MULTIVIEW = "XF86MultiView";
        public const string KEY_GraphicZoom = "XF86KeyGraphicZoom";
        public const string KEY_CH_LIST = "XF86ChannelList";
        public const string KEY_CH_GUIDE = "XF86ChannelGuide";
        public const string KEY_INFO = "XF86Info";
        /// <summary>
        /// Two menu keys exist: KEY_MENU is "XF86SysMenu", and KEY_TOOLS further down is
        /// "XF86SimpleMenu".
        /// </summary>
        public const string KEY_MENU = "XF86SysMenu";
        public const string KEY_TV_PLUS = "XF86KeyTVPlus";
        public const string KEY_ROTATE = "XF86KeyRotatePanel";
        /// <summary>
        /// The long-press variants have key names of their own, separate from KEY_AMBIENT and
        /// KEY_PLAY_BACK; note that KEY_PLAY_BACK_LONG's value is "XF86PlayBackGame".
        /// </summary>
        public const string KEY_AMBIENT_LONG = "XF86KeyAmbientLong";
        public const string KEY_PLAY_BACK_LONG = "XF86PlayBackGame";
        public const string KEY_ROTATION_ACCESSORY_PAIRING = "XF86RotationAccessoryPairing";
        /// <summary>
        /// Digit keys are the bare characters, and the minus key is the lowercase word "minus".
        /// </summary>
        public const string KEY_NUM_0 = "0";
        public const string KEY_NUM_1 = "1";
        public const string KEY_NUM_2 = "2";
        public const string KEY_NUM_3 = "3";
        public const string KEY_NUM_4 = "4";
        public const string KEY_NUM_5 = "5";
        public const string KEY_NUM_6 = "6";
        public const string KEY_NUM_7 = "7";
        public const string KEY_NUM_8 = "8";
        public const string KEY_NUM_9 = "9";
        public const string KEY_MINUS = "minus";
        public const string KEY_TTXMIX = "XF86TTXMIX";
        public const string KEY_EMANUAL = "XF86EManual";
        public const string KEY_DISPLAY = "XF86Display";
        public const string KEY_HDMI = "XF86Hdmi";
        public const string KEY_SEARCH = "XF86Search";
        public const string KEY_TOOLS = "XF86SimpleMenu";
        public const string KEY_PIP = "XF86PIP";
        public const string KEY_MTS = "XF86MTS";
        public const string KEY_SRS = "XF86SRSSXT";
        public const string KEY_USBHUB = "XF86UsbHub";
        public const string KEY_AUDIOREWIND = "XF86AudioRewind";
        public const string KEY_AUDIOPAUSE = "XF86AudioPause";
        public const string KEY_AUDIONEXT = "XF86AudioNext";
        public const string KEY_AUDIORECORD = "XF86AudioRecord";
        public const string KEY_AUDIOPLAY = "XF86AudioPlay";
        public const string KEY_AUDIOSTOP = "XF86AudioStop";
        public const string KEY_SOUNDMODE = "XF86SoundMode";
        public const string KEY_PICTURE_SIZE = "XF86PictureSize";
        public const string KEY_PICTURE_MODE = "XF86PictureMode";
        public const string KEY_COLORMECHA = "XF86BTColorMecha";
        public const string KEY_AUDIOMEDIA = "XF86AudioMedia";
        public const string KEY_ANDROIDMENU = "XF86AndroidMenu";

    }
}
