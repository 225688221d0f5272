/*
 * Declares integer-backed enums and two plain structs, none with methods. Each enum member takes
 * its implicit position unless a value is set explicitly. Any cast to or from int therefore
 * depends on member order and explicit values, not on names.
 */
namespace SPDeviceManager.ExternalLib.AVOC
{
    public enum avoc_digital_clean_view_e
    {
        AVOC_DIGITAL_CLEAN_VIEW_OFF = 0,
        AVOC_DIGITAL_CLEAN_VIEW_LOW,
        AVOC_DIGITAL_CLEAN_VIEW_MEDIUM,
        AVOC_DIGITAL_CLEAN_VIEW_HIGH,
        AVOC_DIGITAL_CLEAN_VIEW_AUTO,
        AVOC_DIGITAL_CLEAN_VIEW_AUTO_VISUALIZATION,
        AVOC_DIGITAL_CLEAN_VIEW_DEMO,
    }

    public enum avoc_film_mode_e {
        AVOC_FILM_MODE_OFF = 0,
        AVOC_FILM_MODE_AUTO1,
        AVOC_FILM_MODE_AUTO2,
        /// <summary>
        /// This member is explicitly 4, so 3 has no name here; casting 3 still yields an unnamed
        /// enum value without error.
        /// </summary>
        AVOC_FILM_MODE_CINEMA_SMOOTH = 4,
    }

    public enum avoc_hdmi_black_level_e {
        AVOC_HDMI_BLACK_LEVEL_NORMAL = 0,
        AVOC_HDMI_BLACK_LEVEL_LOW,
        AVOC_HDMI_BLACK_LEVEL_AUTO,
    }

    public enum avoc_led_clear_motion_e {
        AVOC_LED_CLEAR_MOTION_OFF = 0,
        AVOC_LED_CLEAR_MOTION_ON,
        AVOC_LED_CLEAR_MOTION_AUTO,
    }

    public enum avoc_rgb_e {
        AVOC_RGB_RED = 0,
        /// <summary>
        /// Blue is 1 and green is 2, so indexing by this enum runs red, blue, green.
        /// </summary>
        AVOC_RGB_BLUE,
        AVOC_RGB_GREEN,

        /// <summary>
        /// This member equals 3, the count of colour entries before it.
        /// </summary>
        AVOC_RGB_MAX
    }

    public enum avoc_setting_on_off_e {
        AVOC_SETTING_OFF = 0,
        AVOC_SETTING_ON,
    }

    public enum avoc_smart_led_e {
        AVOC_SMART_LED_OFF = 0,
        AVOC_SMART_LED_LOW,
        AVOC_SMART_LED_STANDARD,
        AVOC_SMART_LED_HIGH,

        /// <summary>
        /// Demo is 4 and auto is 5; inserting a member above either shifts both values.
        /// </summary>
        AVOC_SMART_LED_DEMO,

        AVOC_SMART_LED_AUTO,
    }

    public enum avoc_value_e {
        AVOC_VALUE_OFF = 0,
        AVOC_VALUE_LOW,
        AVOC_VALUE_MEDIUM,
        AVOC_VALUE_HIGH,
        AVOC_VALUE_AUTO,
        AVOC_VALUE_SMART,
    }

    public enum avoc_gamma_config_e {
        AVOC_GAMMA_HLG = 0,
        AVOC_GAMMA_ST2084,
        AVOC_GAMMA_BT1886,
        AVOC_GAMMA_SCURVE,
        AVOC_GAMMA_2P2,
        AVOC_GAMMA_DICOM,

        /// <summary>
        /// This member equals 6, the count of gamma entries before it.
        /// </summary>
        AVOC_GAMMA_MAX
    };



    public struct avoc_tpt_wb_s
    {
        public int offset_r;
        public int offset_g;
        public int offset_b;
        public int gain_r;
        public int gain_g;
        public int gain_b;
    };

    public struct avoc_tpt_rgb_s
    {
        /// <summary>
        /// A C# char is a 16-bit UTF-16 unit, so each channel ranges from 0 to 65535.
        /// </summary>
        public char red;
        public char green;
        public char blue;
    }

    public enum avoc_save_type_e {
        EZCAL_AVOC_NO_SAVE = 0,
        EZCALAVOC_SAVE,
        EZCALAVOC_SAVE_DEFAULT,
    }


}
