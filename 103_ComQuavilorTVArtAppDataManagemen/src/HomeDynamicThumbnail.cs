/*
 * Describes, as Newtonsoft.Json classes, a thumbnail response: HomeDynamicThumbnailRSP holds
 * status, version, title and a list of HomeDynamicThumbnail groups. Each group holds
 * HomeDynamicThumbnailItem entries, and each item may carry launch, extra and launch-app details.
 * The JsonProperty attributes tie each property to its snake_case key, so renaming a property
 * keeps deserialization working, but changing an attribute string changes which JSON key is read.
 * No type checks any value; missing keys leave strings and nested objects null and ints at 0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class HomeDynamicThumbnailLaunchAppInfo
    {
        [JsonProperty("duration")]
        public string Duration { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// Here thumb_url is a single string, whereas HomeDynamicThumbnailItem maps the same key to
        /// a list of strings.
        /// </summary>
        [JsonProperty("thumb_url")]
        public string ThumbURL { get; set; }
    }

    internal class HomeDynamicThumbnailLaunchInfo
    {
        [JsonProperty("app_id")]
        public string AppID { get; set; }

        /// <summary>
        /// Kept as a JToken so the param value can be any JSON shape (object, array or string) and
        /// can be passed on without a fixed schema; ErrorParam below works the same way.
        /// </summary>
        [JsonProperty("param")]
        public JToken Param { get; set; }

        [JsonProperty("error_type")]
        public string Error { get; set; }

        [JsonProperty("error_appid")]
        public string ErrorAppID { get; set; }

        [JsonProperty("error_param")]
        public JToken ErrorParam { get; set; }
    }

    internal class HomeDynamicThumbnailExtraInfo
    {
        [JsonProperty("mode")]
        public string Mode { get; set; }

        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("content_type")]
        public string ContentType { get; set; }

        [JsonProperty("id")]
        public string ID { get; set; }
    }

    internal class HomeDynamicThumbnailItem
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("index")]
        public int Index { get; set; }

        [JsonProperty("layout")]
        public string Layout { get; set; }

        [JsonProperty("main_text")]
        public string MainText { get; set; }

        [JsonProperty("sub_text")]
        public string SubText { get; set; }

        [JsonProperty("focus_url")]
        public string FocusURL { get; set; }

        [JsonProperty("link_info")]
        public string LinkInfo { get; set; }

        [JsonProperty("launch_info")]
        public HomeDynamicThumbnailLaunchInfo LaunchInfo { get; set; }

        [JsonProperty("extra_info")]
        public HomeDynamicThumbnailExtraInfo ExtraInfo { get; set; }

        [JsonProperty("launch_app_info")]
        public HomeDynamicThumbnailLaunchAppInfo LaunchAppInfo { get; set; }

        [JsonProperty("dynamic_type")]
        public string DynamicType { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Starts as an empty list, so an item whose JSON has no thumb_url key can be iterated
        /// without a null check; Count is read from its own key and is not derived from this list.
        /// </summary>
        [JsonProperty("thumb_url")]
        public List<string> ThumbURL { get; set; } = new List<string>();
    }

    internal class HomeDynamicThumbnail
    {
        [JsonProperty("index")]
        public int Index { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Has no initializer, unlike the item's ThumbURL, so it is null when the items key is
        /// absent.
        /// </summary>
        [JsonProperty("items")]
        public List<HomeDynamicThumbnailItem> Items { get; set; }
    }

    internal class HomeDynamicThumbnailRSP
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("thumbnail_info")]
        public List<HomeDynamicThumbnail> DynamicThumbnailInfo { get; set; }

        /// <summary>
        /// Gives only status and version joined by ", ", for example "ok, 2"; the title and the
        /// thumbnail list are left out.
        /// </summary>
        public override string ToString()
        {
            return this.Status + ", " + this.Version;
        }
    }
}
