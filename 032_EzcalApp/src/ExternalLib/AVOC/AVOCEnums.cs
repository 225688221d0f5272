namespace EzcalApp.ExternalLib.AVOC
{
    /// <summary>
    /// Which picture mode a per-mode picture call addresses (the calls' desktop_id): the mode that
    /// is on now.
    /// </summary>
    public enum avoc_mode_e
    {
        AVOC_PIC_MODE_CURRENT = 0,
    }

    /// <summary>
    /// Command identifiers of the master get/set calls (avoc_set_master_value /
    /// avoc_get_master_value); the calibration commands use the numbers of AVOCMasterValue_e.
    /// </summary>
    public enum avoc_master_type_e
    {
        AVOC_MASTER_PROCESS_THIRD_PARTY_CS = AVOCMasterValue_e.SET_MASTER_SENSORCONTROL,
        AVOC_MASTER_SHOW_MG_PATTERN = AVOCMasterValue_e.SET_MASTER_MGA,
        AVOC_MASTER_GET_CALIBRATION_TARGET_INFO = AVOCMasterValue_e.GET_MASTER_CALIBRAION_TARGET_INFO,
        AVOC_MASTER_GET_MGA_TARGET = AVOCMasterValue_e.GET_MASTER_MGA_TARGET_TYPE,
        AVOC_MASTER_SET_GAIN_TARGET = AVOCMasterValue_e.SET_MASTER_CONDITION_GRAY_GAIN,
        AVOC_MASTER_SET_TDDG = AVOCMasterValue_e.GET_MASTER_SET_TDDG,
        AVOC_WHITE_COLOR_REFINEMENT_INDEX = AVOCMasterValue_e.GET_MASTER_CONDITION_VE_WCRINDEX,
        AVOC_MASTER_SET_MEDICAL_DATA_UPDATE_FLAING = 212,
    }

    /// <summary>The picture modes the calibration stores its results in.</summary>
    public enum avoc_picture_mode_e
    {
        AVOC_PICTURE_MODE_MOVIE = 3,
        AVOC_PICTURE_MODE_CUSTOM1 = 20,
        AVOC_PICTURE_MODE_CUSTOM2 = 21,
    }

    /// <summary>The colours of the picture generator's full-screen (MGA) pattern.</summary>
    public enum avoc_demo_mg_color_e
    {
        AVOC_DEMO_MG_COLOR_OFF = 0,
        AVOC_DEMO_MG_COLOR_RED,
        AVOC_DEMO_MG_COLOR_GREEN,
        AVOC_DEMO_MG_COLOR_BLUE,
        AVOC_DEMO_MG_COLOR_WHITE,
        AVOC_DEMO_MG_COLOR_BLACK,
    }

    /// <summary>The pattern colours the phone names (showMGAPattern), as the picture generator numbers them.</summary>
    public enum MGA_Color
    {
        Off = avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_OFF,
        Red = avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_RED,
        Green = avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_GREEN,
        Blue = avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_BLUE,
        White = avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_WHITE,
        Black = avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_BLACK,
    }

    /// <summary>Master commands of the panel options (the video input channel, the OSD range index).</summary>
    public enum EZCALopt_e
    {
        SET_AVOCCMD_GET_IP_CHANNEL_SEL = 300,
        SET_AVOCCMD_SET_OSD_RANGE_INDEX = AVOCMasterValue_e.GET_MASTER_OSD_RANGE_INDEX,
    }

    /// <summary>The colour temperature of the picture.</summary>
    public enum avoc_color_temperature_e
    {
        AVOC_COLOR_TEMPERATURE_STANDARD = 0,
    }
}
