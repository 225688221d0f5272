/*
 * Builds a SendActiveUserEvent request carrying a category, action, label and metadata.
 */
using System;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class SendActiveUserEventParam : RequestParam
    {
        /// <summary>
        /// Category and action are ints, so they serialize as JSON numbers, while label and
        /// metadata are strings.
        /// </summary>
        public SendActiveUserEventParam(int category, int action, string label, string metadata)
               : base(SmartThingsPropertyName.SendActiveUserEvent, ServiceNames.SmartThings)
        {
            Category = category;
            Action = action;
            Label = label;
            Metadata = metadata;
        }

        [JsonProperty("category")]
        public int Category { get; set; }

        [JsonProperty("action")]
        public int Action { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("metadata")]
        public string Metadata { get; set; }
    }
}
