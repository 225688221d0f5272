/*
 * Binds one home UI section from JSON: its id, titles, position, category and dynamic type
 * strings, a description, and the tiles it contains as HomeUITile objects, with each property name
 * matching its JSON key exactly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class HomeUISection
    {
        [JsonProperty("section_id")]
        public string section_id { get; set; }

        [JsonProperty("title")]
        public string title { get; set; }

        [JsonProperty("english_title")]
        public string english_title { get; set; }

        [JsonProperty("position")]
        public int position { get; set; }

        [JsonProperty("section_category_type")]
        public string section_category_type { get; set; }

        [JsonProperty("section_dynamic_type")]
        public string section_dynamic_type { get; set; }

        [JsonProperty("section_description")]
        public string section_description { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null rather than empty when the section JSON has no
        /// tiles key.
        /// </summary>
        [JsonProperty("tiles")]
        public List<HomeUITile> tiles { get; set; }
    }
}
