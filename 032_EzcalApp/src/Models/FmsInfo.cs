/*
 * Holds one device's capability and range settings as a Newtonsoft.Json model whose public fields
 * map one-to-one onto the JSON keys named in their JsonProperty attributes. Fields with
 * initializers supply defaults that stay in place when a key is absent during Newtonsoft
 * deserialization. The other fields start at their type's default: false, 0, or the enum's zero
 * value. Dump logs every field, and Serialize turns the object back into JSON under the same key
 * names. The two methods do not depend on each other and can be called in any order.
 */
using EzcalApp.Configs;
using static EzcalApp.Configs.Enums;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    /// <summary>
    /// The JsonProperty attributes bind to public fields rather than properties, and
    /// Newtonsoft.Json reads and writes such fields just as it would properties.
    /// </summary>
    class FmsInfo
    {
        [JsonProperty("isSupport")]
        public bool isSupport = false;

        /// <summary>
        /// Defaults to the basic-only mode when the JSON gives no value for this key.
        /// </summary>
        [JsonProperty("ezcalMode")]
        public FMS_ENUM_EZCAL_MODE ezcalMode = FMS_ENUM_EZCAL_MODE.FMS_ENUM_EZCAL_MODE_BASIC_ONLY;

        [JsonProperty("supportPictureMode")]
        public FMS_ENUM_SUPPORT_PICTURE_MODE supportPictureMode;

        [JsonProperty("guideViewType")]
        public FMS_ENUM_GUIDE_VIEW_TYPE guideViewType;

        [JsonProperty("completeMovieType")]
        public FMS_ENUM_COMPLETE_MOVIE_TYPE completeMovieType;

        [JsonProperty("calibrationPatternType")]
        public FMS_ENUM_CALIBRATION_PATTERN_TYPE calibrationPatternType;

        [JsonProperty("isUseJsonCameraCalData")]
        public bool isUseJsonCameraCalData;

        [JsonProperty("isMedicalSupport")]
        public bool isMedicalSupport;

        [JsonProperty("isMonitorSupport")]
        public bool isMonitorSupport;

        [JsonProperty("isProfessionalMonitorSupport")]
        public bool isProfessionalMonitorSupport;

        [JsonProperty("is32WbSupport")]
        public bool is32WbSupport;

        /// <summary>
        /// Kept as one underscore-separated string; nothing here splits or checks it, so Dump and
        /// Serialize pass it on unchanged.
        /// </summary>
        [JsonProperty("calibrationTime")]
        public string calibrationTime = "30_900_900_900";

        [JsonProperty("gammaRange")]
        public FMS_GAMMA_RANGE gammaRange;

        /// <summary>
        /// The panel and OSD size defaults are 3840x2160 and 1920x1080, so by default the panel is
        /// exactly twice the OSD in each axis (3840/1920 = 2160/1080 = 2).
        /// </summary>
        [JsonProperty("panelWidth")]
        public int panelWidth = 3840;

        [JsonProperty("panelHeight")]
        public int panelHeight = 2160;

        [JsonProperty("osdWidth")]
        public int osdWidth = 1920;

        [JsonProperty("osdHeight")]
        public int osdHeight = 1080;

        [JsonProperty("backlightMax")]
        public int backlightMax = 50;

        [JsonProperty("productType")]
        public FMS_ENUM_PRODUCT_TYPE productType;

        [JsonProperty("supportColorSpace")]
        public string supportColorSpace = "";

        [JsonProperty("targetColorGroup")]
        public FMS_ENUM_TARGET_COLOR_GROUP targetColorGroup;

        /// <summary>
        /// The luminance, gamma and colour temperature groups each come as min, max, default and
        /// interval. None of them has an initializer, so each is 0 unless the JSON sets it, and no
        /// relation such as min &lt;= default &lt;= max is checked here.
        /// </summary>
        [JsonProperty("minLuminance")]
        public int minLuminance;

        [JsonProperty("maxLuminance")]
        public int maxLuminance;

        [JsonProperty("defaultLuminance")]
        public int defaultLuminance;

        [JsonProperty("luminanceInterval")]
        public int luminanceInterval;

        [JsonProperty("gammaMin")]
        public int gammaMin;

        [JsonProperty("gammaMax")]
        public int gammaMax;

        [JsonProperty("gammaDefault")]
        public int gammaDefault;

        [JsonProperty("gammaInterval")]
        public int gammaInterval;

        [JsonProperty("colorTemperatureMin")]
        public int colorTemperatureMin;

        [JsonProperty("colorTemperatureMax")]
        public int colorTemperatureMax;

        [JsonProperty("colorTemperatureDefault")]
        public int colorTemperatureDefault;

        [JsonProperty("colorTemperatureInterval")]
        public int colorTemperatureInterval;

        [JsonProperty("colorTemperatureRecommendLumiIndex")]
        public int colorTemperatureRecommendLumiIndex;

        /// <summary>
        /// One of the few int fields with a non-zero default; 500 stays unless the JSON sets this
        /// key.
        /// </summary>
        [JsonProperty("luminanceChangeDelay")]
        public int luminanceChangeDelay = 500;

        /// <summary>
        /// Does nothing itself: all defaults come from the field initializers, which run before
        /// this body, so a parameterless construction gives the same state Newtonsoft starts from.
        /// </summary>
        public FmsInfo()
        {
        }

        /// <summary>
        /// Writes one log line per field in declaration order, each tagged with [FmsInfo] and the
        /// JSON key name. A new field needs its own line added here, though Serialize picks it up
        /// without change.
        /// </summary>
        public void Dump()
        {
            FSLogger.Error(string.Format("[FmsInfo] isSupport: {0}", isSupport));
            FSLogger.Error(string.Format("[FmsInfo] ezcalMode: {0}", ezcalMode));
            FSLogger.Error(string.Format("[FmsInfo] supportPictureMode: {0}", supportPictureMode));
            FSLogger.Error(string.Format("[FmsInfo] guideViewType: {0}", guideViewType));
            FSLogger.Error(string.Format("[FmsInfo] completeMovieType: {0}", completeMovieType));
            FSLogger.Error(string.Format("[FmsInfo] calibrationPatternType: {0}", calibrationPatternType));
            FSLogger.Error(string.Format("[FmsInfo] isUseJsonCameraCalData: {0}", isUseJsonCameraCalData));
            FSLogger.Error(string.Format("[FmsInfo] isMedicalSupport: {0}", isMedicalSupport));
            FSLogger.Error(string.Format("[FmsInfo] isMonitorSupport: {0}", isMonitorSupport));
            FSLogger.Error(string.Format("[FmsInfo] isProfessionalMonitorSupport: {0}", isProfessionalMonitorSupport));
            FSLogger.Error(string.Format("[FmsInfo] is32WbSupport: {0}", is32WbSupport));
            // String fields are joined with + rather than formatted, so a null value here prints
            // as nothing instead of throwing.
            FSLogger.Error("[FmsInfo] calibrationTime: " + calibrationTime);
            FSLogger.Error(string.Format("[FmsInfo] gammaRange: {0}", gammaRange));
            FSLogger.Error(string.Format("[FmsInfo] panelWidth: {0}", panelWidth));
            FSLogger.Error(string.Format("[FmsInfo] panelHeight: {0}", panelHeight));
            FSLogger.Error(string.Format("[FmsInfo] osdWidth: {0}", osdWidth));
            FSLogger.Error(string.Format("[FmsInfo] osdHeight: {0}", osdHeight));
            FSLogger.Error(string.Format("[FmsInfo] backlightMax: {0}", backlightMax));
            FSLogger.Error(string.Format("[FmsInfo] productType: {0}", productType));
            FSLogger.Error("[FmsInfo] supportColorSpace: " + supportColorSpace);
            FSLogger.Error(string.Format("[FmsInfo] targetColorGroup: {0}", targetColorGroup));
            FSLogger.Error(string.Format("[FmsInfo] minLuminance: {0}", minLuminance));
            FSLogger.Error(string.Format("[FmsInfo] maxLuminance: {0}", maxLuminance));
            FSLogger.Error(string.Format("[FmsInfo] defaultLuminance: {0}", defaultLuminance));
            FSLogger.Error(string.Format("[FmsInfo] luminanceInterval: {0}", luminanceInterval));
            FSLogger.Error(string.Format("[FmsInfo] gammaMin: {0}", gammaMin));
            FSLogger.Error(string.Format("[FmsInfo] gammaMax: {0}", gammaMax));
            FSLogger.Error(string.Format("[FmsInfo] gammaDefault: {0}", gammaDefault));
            FSLogger.Error(string.Format("[FmsInfo] gammaInterval: {0}", gammaInterval));
            FSLogger.Error(string.Format("[FmsInfo] colorTemperatureMin: {0}", colorTemperatureMin));
            FSLogger.Error(string.Format("[FmsInfo] colorTemperatureMax: {0}", colorTemperatureMax));
            FSLogger.Error(string.Format("[FmsInfo] colorTemperatureDefault: {0}", colorTemperatureDefault));
            FSLogger.Error(string.Format("[FmsInfo] colorTemperatureInterval: {0}", colorTemperatureInterval));
            FSLogger.Error(string.Format("[FmsInfo] colorTemperatureRecommendLumiIndex: {0}", colorTemperatureRecommendLumiIndex));
            FSLogger.Error(string.Format("[FmsInfo] luminanceChangeDelay: {0}", luminanceChangeDelay));
        }

        /// <summary>
        /// Output keys come from the JsonProperty names, so renaming a C# field keeps the JSON
        /// stable, while changing an attribute changes the output format.
        /// </summary>
        public string Serialize()
        {
            string param = JsonConvert.SerializeObject(this);
            return param;
        }
    }
}
