/*
 * Gathers device and calibration basics into one object that turns into JSON through Serialize.
 * The constructor stamps version from the running assembly. Most nested objects start out
 * non-null, but mgaTargetInfo stays null until something assigns it. Dump logs the nested objects
 * first and then this object's own scalar fields.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.Applications;
using System;

namespace EzcalApp.Models
{
    internal class BasicInfo
    {
        [JsonProperty("version")]
        public string version = null;

        /// <summary>
        /// Reads the version of the assembly that holds this type, in major.minor.build.revision
        /// form. Deserializing into a new instance runs this first, and then a "version" value from
        /// the JSON replaces it.
        /// </summary>
        public BasicInfo()
        {
            version = this.GetType().Assembly.GetName().Version.ToString();
        }

        [JsonProperty("mgaTargetType")]
        public int mgaTargetType;

        // Property for WCR(White Color Reference) Index
        [JsonProperty("wcrIndex")]
        public int wcrIndex = 0;
        //Target info
        [JsonProperty("mgaTargetInfo")]
        public MgaTargetInfo mgaTargetInfo = null;

        //camera sensor setting
        [JsonProperty("cameraCaptureSize")]
        public int cameraCaptureSize;

        // Property for Color Gain
        [JsonProperty("rgbGainMin")]
        public int rgbGainMin = 0;

        [JsonProperty("rgbGainMax")]
        public int rgbGainMax;

        [JsonProperty("rgbGainDefault")]
        public int rgbGainDefault;

        [JsonProperty("defaultTargetxyY")]
        public XYY defaultTargetxyY = new XYY();

        //Property for isSupported Color Temperature
        [JsonProperty("isSupportColorTemperture")]
        public bool isSupportColorTemperture;

        //Property for OSD Range Index
        [JsonProperty("osdRangeIndex")]
        public int osdRangeIndex = 0;

        [JsonProperty("fmsInfo")]
        public FmsInfo fmsInfo = new FmsInfo();

        [JsonProperty("systemInfo")]
        public SystemInfo systemInfo = new SystemInfo();

        /// <summary>
        /// Capture result of Color sensor
        /// </summary>
        [JsonProperty("colorSensorInfo")]
        public ColorSensorInfo colorSensorInfo = new ColorSensorInfo();

        [JsonProperty("calibrationTimeInfo")]
        public CalibrationTimeInfo calibrationTimeInfo = new CalibrationTimeInfo();

        /// <summary>
        /// mgaTargetInfo is the only nested object that can be null by default, which is why it is
        /// the only one checked before its Dump call.
        /// </summary>
        public void Dump()
        {
            FSLogger.Error("[BasicInfo] Version: " + version);
            fmsInfo.Dump();
            systemInfo.Dump();
            colorSensorInfo.Dump();
            calibrationTimeInfo.Dump();
            if (mgaTargetInfo != null)
                mgaTargetInfo.Dump();
            FSLogger.Error($"[BasicInfo] mgaTargetType: {mgaTargetType}, wcrIndex: {wcrIndex}");
            FSLogger.Error($"[BasicInfo] cameraCaptureSize: {cameraCaptureSize}");
            FSLogger.Error($"[BasicInfo] rgbGainMin: {rgbGainMin}, rgbGainMax: {rgbGainMax}, rgbGainDefault: {rgbGainDefault}");
            FSLogger.Error($"[BasicInfo] defaultTargetxyY: {defaultTargetxyY}");
            FSLogger.Error($"[BasicInfo] isSupportColorTemperture: {isSupportColorTemperture}");
            FSLogger.Error($"[BasicInfo] osdRangeIndex: {osdRangeIndex}");
        }

        /// <summary>
        /// Json.NET with default settings writes a null mgaTargetInfo as "mgaTargetInfo": null
        /// rather than leaving the key out.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
