/*
 * Binds a tile's routine_info object: start and end times kept as unparsed strings, icon_on_path
 * and icon_off_path, an integer interval, and a list of related contents, each holding a content
 * id and its icon path.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class HomeUITileRoutineInfo
    {
        [JsonProperty("start_time")]
        public string start_time { get; set; }

        [JsonProperty("end_time")]
        public string end_time { get; set; }

        [JsonProperty("icon_on_path")]
        public string icon_on_path { get; set; }

        [JsonProperty("icon_off_path")]
        public string icon_off_path { get; set; }

        [JsonProperty("interval")]
        public int interval { get; set; }

        internal class RelatedContentInfo
        {
            [JsonProperty("content_id")]
            public string content_id { get; set; }

            [JsonProperty("content_icon_path")]
            public string content_icon_path { get; set; }
        }

        /// <summary>
        /// Left null, not empty, when related_contents is absent from the JSON.
        /// </summary>
        [JsonProperty("related_contents")]
        public List<RelatedContentInfo> related_contents { get; set; }
    }
}
