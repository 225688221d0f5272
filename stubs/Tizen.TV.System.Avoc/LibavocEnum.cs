// Stand-in for the TV's audio/video output control (avoc): the enumerations of its C# API, nested
// in the static class LibavocEnum (callers name them LibavocEnum.X, or import it with using static).
namespace Tizen.TV.System.Avoc
{
    public static partial class LibavocEnum
    {
        public enum AvocSaveTypee
        {
            AvocSaveTypeOn,
            USER,
            saveTypeCurrent,
            // The names the calibration apps (032, 175) give the two kinds: kept, or live only.
            SaveData = AvocSaveTypeOn,
            ECO_AVOC_SAVE = AvocSaveTypeOn,
            NoSaveData = saveTypeCurrent,
            ECO_AVOC_NO_SAVE = saveTypeCurrent,
            // The names the quick-settings components (011, 013, 022) use.
            Save = AvocSaveTypeOn,
            NormalMode = AvocSaveTypeOn,
            AvocSaveSystem = AvocSaveTypeOn,
            Current_System_Setting = saveTypeCurrent,
            AVOC_SAVE_TYPE_CURRENT = saveTypeCurrent,
            AVOC_CACHE_TYPE_CURRENT = saveTypeCurrent,
            AVOC_SAVE_TYPE_APPTOKEN = saveTypeCurrent,
            AVOC_SAVE_TYPEE_CONTEXT = saveTypeCurrent,
        }

        public enum AvocPictureModee
        {
            AvocPictureModeStandard,
            pictureModeAi,
            pictureModeAiPlus,
            pictureModeAmbient,
            pictureModeAmbientBasic,
            pictureModeDolbyVision,
            pictureModeEco,
            pictureModeGame,
            pictureModeHdr,
            pictureModeHdr10Plus,
            pictureModeHdr10Plus24,
            pictureModeHdr10PlusVsNormal,
            pictureModeHdrDynamic,
            pictureModeHdrIllusion,
            pictureModeHdrPlus,
            pictureModeHdrPlusPictrueMode,
            pictureModeHdrSports,
            pictureModeHgExport,
            pictureModeNone,
            pictureModeOptimization,
            pictureModePcOptimization,
            pictureModeRetailDemoMode,
            pictureModeRetailMode,
            pictureModeSdExport,
            pictureModeSecDynamic,
            pictureModeSecEco,
            pictureModeSecEcoDynamic,
            pictureModeSecHdSports,
            pictureModeSecSdr,
            pictureModeSecStandard,
            pictureModeVoovAiIllusion,
            pictureModeVoovGame,
            pictureModeVoovGame2,
            pictureModeVoovIllusion,
            pictureModeVoovSports,
            // The names the calibration apps (032, 175) use.
            AVOC_PICTURE_MODE_STANDARD = AvocPictureModeStandard,
            AVOC_PICTURE_MODE_ECO = pictureModeEco,
            AVOC_PICTURE_MODE_DYNAMIC = 100,
            AVOC_PICTURE_MODE_NATURAL,
            AVOC_PICTURE_MODE_MOVIE,
            AVOC_PICTURE_MODE_EXPERT1,
            AVOC_PICTURE_MODE_EXPERT2,
            AVOC_PICTURE_MODE_EXPERT_MONITOR,
            AVOC_PICTURE_MODE_PROFESSIONAL,
            AVOC_PICTURE_MODE_SEECOLOR,
            AVOC_PICTURE_MODE_HDR_STANDARD,
            AVOC_PICTURE_MODE_HDR_MOVIE,
            AVOC_PICTURE_MODE_HDR_ECO,
            AVOC_PICTURE_MODE_HDR_VIVID,
            AVOC_PICTURE_MODE_DEFAULT,
            AVOC_PICTURE_MODE_FILMMAKER,
            // The names the quick-settings components (011, 013) use.
            AVOC_PICTURE_MODE_VT,
            AvocPmodeDynamic = AVOC_PICTURE_MODE_DYNAMIC,
        }

        public enum AvocAutoMotionPluse
        {
            AvocAutoMotionPlusOff,
        }

        public enum AvocDynamicContrastTypee
        {
            AvocDynamicContrastTypeOff,
            KAvocOff = AvocDynamicContrastTypeOff,
            KAvocLow,
            KAvocHigh,
            AVOC_DYNAMIC_CONTRAST_OFF = AvocDynamicContrastTypeOff,
            AVOC_DYNAMIC_CONTRAST_LOW = KAvocLow,
            AVOC_DYNAMIC_CONTRAST_HIGH = KAvocHigh,
        }

        /// <summary>The picture's colour tone (colour temperature).</summary>
        public enum AvocColorToneModee
        {
            KAvocColorTempModeNone,
            KAvocColorTempModeCool,
            KAvocColorTempModeNormal,
            KAvocColorTempModeWarm1,
            KAvocColorTempModeWarm2,
            AVOCEX_COLOR_TONE_GREEN,
            KAvocColorTempModeInvalid,
            AVOC_COLOR_TONE_NONE = KAvocColorTempModeNone,
            AVOC_COLOR_TONE_OFF = KAvocColorTempModeNone,
            AVOC_COLOR_TONE_COOL = KAvocColorTempModeCool,
            AVOC_COLOR_TONE_NORMAL = KAvocColorTempModeNormal,
            AVOC_COLOR_TONE_WARM1 = KAvocColorTempModeWarm1,
            AVOC_COLOR_TONE_WARM2 = KAvocColorTempModeWarm2,
        }

        /// <summary>An on/off setting (the panel mute).</summary>
        public enum AvocSettingOnOffe
        {
            AVOC_OFF,
            AVOC_ON,
            // The names the quick-settings components (011, 013) use.
            AvocSettingOnOffOff = AVOC_OFF,
            AvocSettingOnOffOn = AVOC_ON,
            AVOC_SETTING_OFF = AVOC_OFF,
            AVOC_SETTING_ON = AVOC_ON,
        }

        /// <summary>The result of a call.</summary>
        public enum AvocErrore
        {
            AVOC_OK,
            AVOC_FAIL,
            /// <summary>The call is not supported (on this model).</summary>
            AVOC_NOT_SUPPORTED,
            // The names the quick-settings components (011, 013, 022) use.
            AVOC_ERROR_OK = AVOC_OK,
            AvocErrorOk = AVOC_OK,
            AvocErrorNone = AVOC_OK,
            AvocNone = AVOC_OK,
            AvocSuccess = AVOC_OK,
            Success = AVOC_OK,
            AvocExitSuccess = AVOC_OK,
            NotSupport = AVOC_NOT_SUPPORTED,
            AvocErrorNoSupport = AVOC_NOT_SUPPORTED,
            AvocExitNoSupport = AVOC_NOT_SUPPORTED,
        }

        /// <summary>The game mode (off, or on).</summary>
        public enum AvocGameModee
        {
            AVOCEX_GAME_OFF,
            AVOCEX_GAME_ON,
            ECOE_GAME_MODE_OFF = AVOCEX_GAME_OFF,
            // The names the quick-settings components (011, 013, 022) use.
            AVOC_GAMEMODE_UNKNOWN = 2,
            AVOC_GAMEMODE_CLOUD,
            Off = AVOCEX_GAME_OFF,
        }

        /// <summary>What the TV's colour (ambient light) sensor reads: illuminance in lux and colour temperature in kelvin.</summary>
        public struct AvocColorSensorInfos
        {
            public int iLux;
            public int iCCT;
        }
    }
}
