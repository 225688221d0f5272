/*
 * Wraps one image id string under the JSON name imgId.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    class ImgIdObj
    {
        [JsonProperty("imgId")] public string ImgId { get; set; }
    }
}
