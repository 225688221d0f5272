/*
 * Holds the elapsed time for each calibration mode as ints with JSON keys. With the defaults,
 * Serialize gives {"basic":30,"pro":900,"pro2":900,"custom":900}.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    /// <summary>
    /// Model class for storing elapsed time of various cal modes
    /// </summary>
    internal class CalibrationTimeInfo
    {
        /// <summary>
        /// These defaults stand until code or deserialization replaces them. The units are not
        /// given here.
        /// </summary>
        [JsonProperty("basic")]
        public int basic = 30;
        [JsonProperty("pro")]
        public int pro = 900;
        [JsonProperty("pro2")]
        public int pro2 = 900;
        [JsonProperty("custom")]
        public int custom = 900;

        public void Dump()
        {
            FSLogger.Error($"[CalibrationTimeInfo] basic: {basic}, pro: {pro}, pro2: {pro2}, custom: {custom}");
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
