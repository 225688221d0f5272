using Newtonsoft.Json;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.ScreenOnScreen.MVMultiHDMI
{
    /// <summary>
    /// TopAppInfo in MLEDTopAppInfo (MultiView Top App Info)
    /// pair of appId & sourceType
    /// ex)  {"AppId":"com.quavilor.tv.cobalt","SourceType":"SOURCE1","ScreenPosition":0}
    /// </summary>
    public class TopAppInfo
    {
        /// <summary>
        /// The JSON names are pinned so that renaming a property does not change the wire format;
        /// ScreenPosition is written as its number, as in the example above.
        /// </summary>
        [JsonProperty("AppId")]
        public string AppId { get; set; }

        [JsonProperty("SourceType")]
        public string SourceType { get; set; }

        [JsonProperty("ScreenPosition")]
        public MVScreenPosition ScreenPosition { get; set; }
    }

}
