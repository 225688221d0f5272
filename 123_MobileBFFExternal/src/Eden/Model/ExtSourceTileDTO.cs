/*
 * Describes an external-source tile: the same id, title and icon fields as the other tiles, plus
 * current source, power state and a power-off icon path, all keyed under entity/current_element.
 * It also has a list of ExtSourceActionDTO actions.
 */
using MobileBFF.Common.Json;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MobileBFF.External.Eden.Model
{
    [JsonConverter(typeof(JsonPathConverter))]
    public class ExtSourceTileDTO
    {
        [JsonProperty("entity/current_element/id")]
        public string Id { get; set; }
        [JsonProperty("entity/current_element/title")]
        public string Title { get; set; }
        [JsonProperty("entity/current_element/iconType")]
        public string IconType { get; set; }
        [JsonProperty("entity/current_element/icon")]
        public string IconPath { get; set; }
        [JsonProperty("entity/current_element/current_source")]
        public string CurrentSource { get; set; }
        [JsonProperty("entity/current_element/power_state")]
        public string PowerState { get; set; }
        [JsonProperty("entity/current_element/power_off_icon")]
        public string PowerOffIconPath { get; set; }

        /// <summary>
        /// Carries no JsonProperty path, unlike the fields above it.
        /// </summary>
        public List<ExtSourceActionDTO> Action { get; set; }

        /// <summary>
        /// Leaves out Action, so two tiles that differ only in their actions print the same.
        /// </summary>
        public override string ToString()
        {
            return Id + ", "
                + Title + ", "
                + IconType + ", "
                + IconPath + ", "
                + CurrentSource + ", "
                + PowerState + ", "
                + PowerOffIconPath;
        }
    }
}
