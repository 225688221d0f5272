/*
 * Groups PreviewTileDTO tiles under a section. Its id and title come from entity/current_element
 * paths, while ParentId and PreviewTileList carry no key attribute.
 */
using MobileBFF.Common.Json;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MobileBFF.External.Eden.Model
{
    [JsonConverter(typeof(JsonPathConverter))]
    public class PreviewSectionDTO
    {
        public string ParentId { get; set; }
        [JsonProperty("entity/current_element/id")]
        public string Id { get; set; }
        [JsonProperty("entity/current_element/title")]
        public string Title { get; set; }

        public List<PreviewTileDTO> PreviewTileList { get; set; }

        /// <summary>
        /// Prints the header fields, a newline and a space, then each tile on its own line. An
        /// empty PreviewTileList leaves only the header, and a null one makes the loop throw
        /// NullReferenceException.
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
            string stringOfPreviewTileDTOs = "";
            foreach (PreviewTileDTO previewTileDTOs in PreviewTileList)
            {
                stringOfPreviewTileDTOs += previewTileDTOs.ToString() + Environment.NewLine;
            }
            return stringOfPreviewTileDTOs;
        }
    }
}
