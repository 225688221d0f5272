/*
 * Model types that Newtonsoft.Json maps to and from snake_case JSON keys, nested as accelerator,
 * then sections, then tiles. Each class is only a property bag with no logic.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// ContentDBAccelerator.
    /// 
    /// The data model class of ContentDBAccelerator
    class ContentDBAccelerator
    {
        [JsonProperty("_id")]
        public int ID { get; set; }

        [JsonProperty("app_pkg_name")]
        public string AppPkgName { get; set; }

        [JsonProperty("enabled")]
        public int Enabled { get; set; }

        /// <summary>
        /// This is a public field, not a property, but Json.NET still reads and writes it under the
        /// "sections" key because of the attribute.
        /// </summary>
        [JsonProperty("sections")]
        public List<ContentDBSection> Sections;
    }

    /// ContentDBSection.
    /// 
    /// This class is the Section part in ContentDBAccelerator.
    class ContentDBSection
    {
        [JsonProperty("_id")]
        public int ID { get; set; }

        [JsonProperty("position")]
        public int Position { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("tiles")]
        public List<ContentDBTile> Tiles { get; set; }
    }

    /// ContentDBTile.
    /// 
    /// This class is the Tile type in each Section for database.
    class ContentDBTile
    {
        [JsonProperty("_id")]
        public int ID { get; set; }

        [JsonProperty("action_play_url")]
        public string ActionPlayUrl { get; set; }

        [JsonProperty("action_type")]
        public string ActionType { get; set; }

        [JsonProperty("image_ratio")]
        public string ImageRatio { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonProperty("image_path")]
        public string ImagePath { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subtitle")]
        public string SubTitle { get; set; }

        /// <summary>
        /// The tile position is kept as a string here, while the section position is an int.
        /// </summary>
        [JsonProperty("position")]
        public string Position { get; set; }

        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
