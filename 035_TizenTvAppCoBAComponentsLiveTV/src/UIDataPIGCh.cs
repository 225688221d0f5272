/*
 * Holds one preview tile's fields for Newtonsoft.Json to write as JSON. Every string field and
 * content_detail is left out of the output while it is null, so only the fields that were filled
 * appear. The nested extension object is created with the tile, so an "extension" key is always
 * written. Nothing in the class fills or reads the fields itself: callers set them and serialize
 * the whole object.
 */
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// A PIG tile's data: read from a preview DB record (title, subtitle, focused_icon,
    /// action_type, action_play_url, source, extension, content_detail, extra_data) and written
    /// as the tile's UIJson for the home's HomeVideoPreview view (a recent app's: VirtualScreenView).
    /// </summary>
    public class UIDataPIGCh
    {
        /// <summary>
        /// The two view names the summary mentions, kept as constants; the class itself assigns
        /// neither of them to any field.
        /// </summary>
        public const string HomeVideoPreview = "HomeVideoPreview";
        public const string VirtualScreenView = "VirtualScreenView";

        /// <summary>
        /// Written under the JSON key "type" rather than under the field's own name.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string uiJsonType = null;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string title = null;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string subtitle = null;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string focused_icon = null;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string action_type = null;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string action_play_url = null;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string source = null;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string extra_data = null;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object content_detail = null;
        public Extension extension = new Extension();

        /// <summary>The view's extension keys (VideoViewExtension of the home's video view).</summary>
        public class Extension
        {
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string display_from = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string display_until = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string title_display_mode = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string subtitle_display_mode = null;
            /// <summary>
            /// These value-type fields have no NullValueHandling, so they are written even at 0 or
            /// false. The reader therefore always sees source_type, is_tvplus, mbr_index, is_lock,
            /// is_recent and is_atsc30.
            /// </summary>
            public int source_type = 0;
            public bool is_tvplus = false;
            public int mbr_index = 0;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string action_play_url = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string action_type = null;
            public bool is_lock = false;
            public bool is_recent = false;
            public bool is_atsc30 = false;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string default_focused_icon = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string no_signal_focused_icon = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string tvplus_antenna_mode = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string tvplus_service_mode = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string app_id = null;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string app_store_id = null;
        }
    }
}
