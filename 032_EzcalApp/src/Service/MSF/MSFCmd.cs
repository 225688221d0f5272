/*
 * Collects the text of every MSF command name as a string constant in one class, so other code can
 * refer to a command by a named constant instead of repeating the literal. The class holds no
 * state and runs no logic.
 */
namespace EzcalApp.Service.MSF
{
    /// <summary>
    /// Only constants are declared, so the class is never needed as an instance, and its members
    /// are read as MSFCmd.NAME. Because they are const, the compiler copies each value into every
    /// place that uses it, so a changed value only takes effect in code that is recompiled against
    /// it.
    /// </summary>
    internal class MSFCmd
    {
        /// <summary>
        /// The @ prefix on the first few values makes them verbatim literals. That changes nothing
        /// here because they contain no backslashes or escapes, so they compare equal to the same
        /// text written without @.
        /// </summary>
        public const string MSF_CMD_SET_PICTURE_MODE = @"setpicturemode";
        public const string MSF_CMD_GET_PICTURE_MODE = @"getpicturemode";
        public const string MSF_CMD_GET_SYSTEM_INFO = @"getsysteminfo";
        public const string MSF_CMD_SET_BACKLIGTH = @"setbacklight";
        public const string MSF_CMD_GET_BACKLIGTH = "getbacklight";
        /// <summary>
        /// Some commands come in set/get pairs, such as set2pwb and get2pwb, and the two members of
        /// a pair are distinct strings. Others, like cameracal below, have no counterpart.
        /// </summary>
        public const string MSF_CMD_SET_2P_WB = "set2pwb";
        public const string MSF_CMD_GET_2P_WB = "get2pwb";
        public const string MSF_CMD_SET_20P_WB = "set20pwb";
        public const string MSF_CMD_GET_20P_WB = "get20pwb";
        public const string MSF_CMD_CAMERA_CAL = "cameracal";
        public const string MSF_CMD_SET_TARGET_INIT = "settargetinit";
        public const string MSF_CMD_SET_MATRIX = "setmatrix";
        public const string MSF_CMD_GET_MATRIX = "getmatrix";
        public const string MSF_CMD_CONVERT_RGB_TO_XY = "convertrgbtoxy";
        /// <summary>
        /// Each matrix variant is the plain white-balance value with a matrix suffix. A StartsWith
        /// test on set2pwb would therefore also match set2pwbmatrix, while exact equality tells
        /// them apart.
        /// </summary>
        public const string MSF_CMD_SET_2P_WB_MATRIX = "set2pwbmatrix";
        public const string MSF_CMD_SET_20P_WB_MATRIX = "set20pwbmatrix";
        public const string MSF_CMD_SET_COLORSPACE_MATRIX = "setcolorspacematrix";
        public const string MSF_CMD_CREATE_OSD_MATRIX = "createosdmatrix";
        public const string MSF_CMD_CHECK_TARGET_INFO = "checktargetinfo";
        public const string MSF_CMD_SET_COLOR_TONE = "setcolortone";
        public const string MSF_CMD_SET_RGB_GAIN = "setrgbgain";
        /// <summary>
        /// From here on most values are camelCase, while earlier ones are all lower case. An
        /// ordinal comparison, such as a C# switch on a string, treats setCalibrationStatus and
        /// setcalibrationstatus as different, so the exact casing of each value is part of the
        /// command.
        /// </summary>
        public const string MSF_CMD_SET_CALIBRATION_STATUS = "setCalibrationStatus";
        public const string MSF_CMD_GET_CALIBRATION_STATUS = "getCalibrationStatus";
        public const string MSF_CMD_SET_SENSOR_CONTROL_MODE = "setSensorControlMode";
        public const string MSF_CMD_GET_SENSOR_CONTROL_MODE = "getSensorControlMode";
        public const string MSF_CMD_SET_GAMMA_TYPE = "setGammaType";
        public const string MSF_CMD_GET_GAMMA_TYPE = "getGammaType";
        public const string MSF_CMD_SET_LOCAL_DIMMING_MODE = "setLocalDimmingMode";
        public const string MSF_CMD_GET_LOCAL_DIMMING_MODE = "getLocalDimmingMode";
        public const string MSF_CMD_SET_COLORSPACE = "setcolorspace";
        public const string MSF_CMD_GET_COLORSPACE = "getcolorspace";
        public const string MSF_CMD_STORE_PICTURE_INFO = "storePictureInfo";
        public const string MSF_CMD_RECOVER_PICTURE_INFO = "recoverPictureInfo";
        public const string MSF_CMD_REMOVE_PICTURE_INFO = "removePictureInfo";
        public const string MSF_CMD_GET_LUMINANCE_FROM_RGB = "getLuminanceFromRGB";
        public const string MSF_CMD_SET_LUMINANCE_BACKLIGHT = "setLuminanceBacklight";
        public const string MSF_CMD_START_FIND_LUMINANC = "startFindLuminance";
        public const string MSF_CMD_CHECK_BEST_LUMINANC = "checkBestLuminance";
        public const string MSF_CMD_REQUEST_RGB_VALUE = "requestRgbValue";
        public const string MSF_CMD_REPORT_BEST_LUMINANCE = "reportBestLuminance";
        public const string MSF_CMD_GET_FMS_INFO = "getFmsInfo";
        public const string MSF_CMD_READ_FMS_DATA = "readFmsData";
        /// <summary>
        /// The constant is named END_REQUEST_EXIT while its value is requestExit. Only the value
        /// takes part in a string comparison, so the name can change without changing the command
        /// text.
        /// </summary>
        public const string MSF_CMD_END_REQUEST_EXIT = "requestExit";
        public const string MSF_CMD_SHOW_GUIDE_VIEW = "showGuideView";
        public const string MSF_CMD_HIDE_GUIDE_VIEW = "hideGuideView";
        public const string MSF_CMD_GET_COLOR_SENSOR_INFO = "getColorSensorInfo";
        public const string MSF_CMD_GET_BASIC_INFO = "getBasicInfo";
        public const string MSF_CMD_ADJUST_RESULT = "adjustResult";
        /// <summary>
        /// finishCalibration, stopCalibration and endCalibration are three separate values, so
        /// handling one of them does not cover the others.
        /// </summary>
        public const string MSF_CMD_FINISH_CALIBRATION = "finishCalibration";
        public const string MSF_CMD_SHOW_COMPLETE_MOVIE = "showCompleteMovie";
        public const string MSF_CMD_SET_CALIBRATION_MODE = "setCalibrationMode";
        public const string MSF_CMD_HIDE_ALL = "hideAll";
        public const string MSF_CMD_SHOW_MGA_PATTERN = "showMGAPattern";
        public const string MSF_CMD_HIDE_MGA_PATTERN = "hideMGAPattern";
        public const string MSF_CMD_SHOW_VIDEO_PATTERN = "showVideoPattern";
        public const string MSF_CMD_HIDE_VIDEO_PATTERN = "hideVideoPattern";
        public const string MSF_CMD_PREPARE_MAKE_MATRIX = "prepareMakeMatrix";
        public const string MSF_CMD_STOP_CALIBRATION = "stopCalibration";
        public const string MSF_CMD_SET_MGA_TARGET_INFO = "setMgaTargetInfo";
        public const string MSF_CMD_SET_CAMERA_EXPOSURE = "setCameraExposure";
        /// <summary>
        /// takePicture and takePictureRet differ only by the suffix. A StartsWith test on
        /// takePicture would match both, while exact equality keeps them apart.
        /// </summary>
        public const string MSF_CMD_TAKE_PICTURE = "takePicture";
        public const string MSF_CMD_TAKE_PICTURE_RET = "takePictureRet";
        public const string MSF_CMD_PREPARE_MEASURE_CUSTOM_DATA = "prepareMeasureCustomData";
        public const string MSF_CMD_MEASURE_CUSTOM_DATA = "measureCustomData";
        public const string MSF_CMD_UPDATE_MEASURE_STEP = "updateMeasureStep";
        public const string MSF_CMD_REPORT_CUSTOM_DATA = "reportCustomData";
        public const string MSF_CMD_PREPARE_ADJUST_CUSTOM_DATA = "prepareAdjustCustomData";
        public const string MSF_CMD_ADJUST_CUSTOM_DATA = "adjustCustomData";
        public const string MSF_CMD_ADJUST_CUSTOM_DATA_COMPLETED = "adjustCustomDataCompleted";
        public const string MSF_CMD_SET_MEDICAL_DATA = "setMedicalData";
        public const string MSF_CMD_SET_PICTURE_CLARITY = "setPictureClairy";
        public const string MSF_CMD_GET_PICTURE_CLARITY = "getPictureClairy";
        public const string MSF_CMD_SET_COLOR_TEMPERATURE = "setColorTemperature";
        public const string MSF_CMD_GET_COLOR_TEMPERATURE = "getColorTemperature";
        public const string MSF_CMD_SET_COLOR_SPACE_MODE = "setColorSpaceMode";
        public const string MSF_CMD_GET_FMS_LUMINANCE_INFO = "getFmsLuminanceInfo";
        public const string MSF_CMD_SET_DICOM_MODE = "setDicomMode";
        public const string MSF_CMD_SET_PROGRESS = "setProgress";
        public const string MSF_CMD_ADD_PROGRESS = "addProgress";
        public const string MSF_CMD_INIT_GRAPH = "initGraph";
        public const string MSF_CMD_UPDATE_GRAPH = "updateGraph";
        public const string MSF_CMD_SET_USER_SETTING = "setUserSetting";
        public const string MSF_CMD_SHOW_MEASURE_COMPLETE_VIEW = "showMeasureCompleteView";
        public const string MSF_CMD_SET_SERVER_JSON = "setServerJson";
        public const string MSF_CMD_GET_APP_VERSION = "getAppVersion";
        public const string MSF_CMD_GET_TARGET_XYY = "getTargetXYY";
        public const string MSF_CMD_SET_TDDG = "setTDDG";
        public const string MSF_CMD_SHOW_SCALER_PATTERN = "showScalerPattern";
        public const string MSF_CMD_HIDE_SCALER_PATTERN = "hideScalerPattern";
        public const string MSF_CMD_GET_WB_INIT_GRAPH_INFO = "getWbInitGraphInfo";
        public const string MSF_CMD_SET_GAMMA_GAIN = "setGammaGain";
        public const string MSF_CMD_GET_GAMMA_GAIN = "getGammaGain";
        /// <summary>
        /// The 32-point white-balance command and its matrix form follow the 2- and 20-point ones
        /// above, but there is no get32pwb constant alongside them.
        /// </summary>
        public const string MSF_CMD_SET_32P_WB = "set32pwb";
        public const string MSF_CMD_SET_32P_WB_MATRIX = "set32pwbmatrix";
        public const string MSF_CMD_SET_TARGET_PICTURE_MODE = "setTargetPictureMode";
        public const string MSF_CMD_SET_CONTRAST = "setContrast";
        public const string MSF_CMD_SET_SHARPNESS = "setSharpness";
        public const string MSF_CMD_SET_SLOW_SHUTTER_SPEED = "setSlowShutterSpeed";
        public const string MSF_CMD_END_CALIBRATION = "endCalibration";
    }
}
