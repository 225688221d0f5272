/*
 * Groups FunctionTileDTO tiles under a section whose id and title come from entity/current_element
 * paths. ParentId and FunctionTileList have no key attribute.
 */
using MobileBFF.Common.Json;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MobileBFF.External.Eden.Model
{
    [JsonConverter(typeof(JsonPathConverter))]
    public class FunctionSectionDTO
    {
        public string ParentId { get; set; }
        [JsonProperty("entity/current_element/id")]
        public string Id { get; set; }
        [JsonProperty("entity/current_element/title")]
        public string Title { get; set; }

        public List<FunctionTileDTO> FunctionTileList { get; set; }

        /// <summary>
        /// Prints ParentId, Id and Title, then a newline and a space, then one line per tile. With
        /// tiles A and B the tail is A, newline, B, newline. FunctionTileList must be non-null, or
        /// the loop throws NullReferenceException.
        /// </summary>
        public string ToString()
        {
            return ParentId + ", "
                + Id + ", "
                + Title + ", " + Environment.NewLine + " "
                + GetStringOfPreviews();
        }
        private string GetStringOfPreviews()
        {
            string strIds = "";
            foreach (FunctionTileDTO FunctionTileDTO in FunctionTileList)
            {
                strIds += FunctionTileDTO.ToString() + Environment.NewLine;
            }
            return strIds;
        }
    }
}
